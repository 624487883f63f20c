<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.Glossary.EditCategory" %>
<asp:GridView ID="mCategoryGridView" runat="server" DataSourceID="mCategoryListObjectDataSource" DataKeyNames="GlossaryCategoryDefinitionID"
    AutoGenerateColumns="false" CssClass="GlossaryCategories">
    <Columns>
        <asp:CommandField ShowSelectButton="true" />
        <asp:BoundField DataField="CategoryName" HeaderText="CategoryName" />
    </Columns>
</asp:GridView>
<p><asp:LinkButton ID="cmdInsert" runat="server" CssClass="CommandButton" Text="Add category" CausesValidation="false" /></p>
<asp:DetailsView ID="mCategoryDetailsView" runat="server" DataSourceID="mCategoryObjectDataSource" DataKeyNames="GlossaryCategoryDefinitionID"
    AutoGenerateRows="false" DefaultMode="Edit">
    <Fields>
        <asp:TemplateField HeaderText="CategoryName">
            <ItemTemplate><%# Server.HtmlEncode((string)Eval("CategoryName")) %></ItemTemplate>
            <EditItemTemplate>
                <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="50" Text='<%# Bind("CategoryName") %>' />
                <asp:RequiredFieldValidator ID="requiredValidatorCategory" runat="server" ControlToValidate="txtCategoryName" Display="Dynamic" CssClass="NormalRed" ErrorMessage="Please enter a category name." />
            </EditItemTemplate>
            <InsertItemTemplate>
                <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="50" Text='<%# Bind("CategoryName") %>' />
                <asp:RequiredFieldValidator ID="requiredValidatorCategory" runat="server" ControlToValidate="txtCategoryName" Display="Dynamic" CssClass="NormalRed" ErrorMessage="Please enter a category name." />
            </InsertItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField ShowHeader="false">
            <EditItemTemplate>
                <asp:LinkButton ID="cmdUpdate" runat="server" CssClass="CommandButton" CommandName="Update" Text="Update" />
                <asp:LinkButton ID="cmdDelete" runat="server" CssClass="CommandButton" CommandName="Delete" Text="Delete" CausesValidation="false" OnClientClick="return confirm('Delete this category?');" />
                <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
            </EditItemTemplate>
            <InsertItemTemplate>
                <asp:LinkButton ID="cmdSave" runat="server" CssClass="CommandButton" CommandName="Insert" Text="Insert" />
                <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
            </InsertItemTemplate>
        </asp:TemplateField>
    </Fields>
</asp:DetailsView>
<asp:ObjectDataSource ID="mCategoryListObjectDataSource" runat="server" TypeName="AlreRio.Modules.Glossary.Components.GlossaryController"
    SelectMethod="ListGlossaryCategoryDefinition" DataObjectTypeName="AlreRio.Modules.Glossary.Components.GlossaryCategoryDefinitionInfo" />
<asp:ObjectDataSource ID="mCategoryObjectDataSource" runat="server" TypeName="AlreRio.Modules.Glossary.Components.GlossaryController"
    DataObjectTypeName="AlreRio.Modules.Glossary.Components.GlossaryCategoryDefinitionInfo"
    SelectMethod="GetGlossaryCategoryDefinition" InsertMethod="CreateGlossaryCategoryDefinition"
    UpdateMethod="UpdateGlossaryCategoryDefinition" DeleteMethod="DeleteGlossaryCategoryDefinition">
    <SelectParameters>
        <asp:ControlParameter Name="glossaryCategoryDefinitionID" ControlID="mCategoryGridView" PropertyName="SelectedValue" Type="Int64" DefaultValue="0" />
    </SelectParameters>
</asp:ObjectDataSource>
