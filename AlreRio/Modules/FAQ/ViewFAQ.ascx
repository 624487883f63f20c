<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.FAQ.ViewFAQ" %>
<asp:PlaceHolder ID="mHeaderSettingPlaceHolder" runat="server" />
<table class="FAQ" width="100%">
<tr>
<td class="FAQCategories" valign="top" width="25%">
    <div><asp:LinkButton ID="mlnkFAQCategory" runat="server" Text="All" OnClick="mlnkFAQCategory_Click" /></div>
    <asp:Repeater ID="mCategoryList" runat="server" OnItemCommand="mCategoryList_ItemCommand">
        <ItemTemplate>
            <div><asp:LinkButton ID="lnkCategory" runat="server" CommandName="click" CommandArgument='<%# Eval("CategoryDefinitionID") %>' Text='<%# Server.HtmlEncode((string)Eval("CategoryName")) %>' /></div>
        </ItemTemplate>
    </asp:Repeater>
</td>
<td class="FAQList" valign="top">
    <div class="FAQSearch">
        <asp:Label ID="lblSearchFAQ" runat="server" Text="Search FAQ:" />
        <asp:TextBox ID="mFilterTextBox" runat="server" />
        <asp:DropDownList ID="mCategoryDropDownList" runat="server" />
        <asp:LinkButton ID="mSearchButton" runat="server" Text="Search" OnClick="mSearchButton_Click" />
    </div>
    <h3><asp:Label ID="lblResults" runat="server" Text="Results" /></h3>
    <asp:Repeater ID="mResultList" runat="server">
        <ItemTemplate>
            <div class="FAQItem">
                <div class="FAQQuestion"><b>Q:</b> <%# Eval("Question") %></div>
                <div class="FAQAnswer"><b>A:</b> <%# Eval("Answer") %></div>
                <asp:HyperLink ID="lnkEdit" runat="server" CssClass="CommandButton" Text="Edit" NavigateUrl='<%# EditUrl("FAQID", Eval("FAQID").ToString()) %>' Visible='<%# IsEditable %>' />
            </div>
        </ItemTemplate>
    </asp:Repeater>
    <div class="FAQPager">
        <asp:LinkButton ID="mPreLink" runat="server" Text="&lt; Previous" OnClick="mPreLink_Click" />
        <asp:LinkButton ID="mNextLink" runat="server" Text="Next &gt;" OnClick="mNextLink_Click" />
    </div>
</td>
</tr>
</table>
<asp:PlaceHolder ID="mFooterSettingPlaceHolder" runat="server" />
