<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.Glossary.ViewGlossary" %>
<asp:PlaceHolder ID="mHeaderSettingPlaceHolder" runat="server" />
<table class="Glossary" width="100%">
<tr>
<td class="GlossaryCategories" valign="top" width="25%">
    <div><asp:LinkButton ID="mlnkGlossary" runat="server" Text="All terms" OnClick="mlnkGlossary_Click" /></div>
    <asp:Repeater ID="mCategoryList" runat="server" OnItemCommand="mCategoryList_ItemCommand">
        <ItemTemplate>
            <div><asp:LinkButton ID="lnkCategory" runat="server" CommandName="click" CommandArgument='<%# Eval("GlossaryCategoryDefinitionID") %>' Text='<%# Server.HtmlEncode((string)Eval("CategoryName")) %>' /></div>
        </ItemTemplate>
    </asp:Repeater>
</td>
<td class="GlossaryList" valign="top">
    <div class="GlossarySearch">
        <asp:Label ID="lblSearchTerm" runat="server" Text="Search for:" />
        <asp:TextBox ID="mFilterTextBox" runat="server" />
        <asp:Label ID="lblIn" runat="server" Text="in" />
        <asp:DropDownList ID="mCategoryDropDownList" runat="server" />
        <asp:LinkButton ID="mSearchButton" runat="server" Text="Search" OnClick="mSearchButton_Click" />
    </div>
    <div class="GlossaryLetters">
        <asp:Label ID="lblSelectLetter" runat="server" Text="Select a letter:" />
        <div id="mNavLetter" runat="server" />
    </div>
    <h3><asp:Label ID="lblResults" runat="server" Text="Results" /></h3>
    <asp:Repeater ID="mResultList" runat="server">
        <ItemTemplate>
            <div class="GlossaryItem">
                <div class="GlossaryTerm"><b><%# Server.HtmlEncode((string)Eval("Term")) %></b></div>
                <div class="GlossaryDefinition"><%# Server.HtmlEncode((string)Eval("Definition")) %></div>
                <asp:HyperLink ID="lnkEdit" runat="server" CssClass="CommandButton" Text="Edit" NavigateUrl='<%# EditUrl("GlossaryID", Eval("GlossaryID").ToString()) %>' Visible='<%# IsEditable %>' />
            </div>
        </ItemTemplate>
    </asp:Repeater>
</td>
</tr>
</table>
<asp:PlaceHolder ID="mFooterSettingPlaceHolder" runat="server" />
