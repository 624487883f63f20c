<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.FAQ.EditCategory" %>
<asp:ObjectDataSource ID="mCategoryListObjectDataSource" runat="server"
    TypeName="AlreRio.Modules.FAQ.Components.FAQController"
    DataObjectTypeName="AlreRio.Modules.FAQ.Components.FAQCategoryDefinitionInfo"
    SelectMethod="GetAllFAQCategoryDefinitions" DeleteMethod="DeleteFAQCategoryDefinition" />
<asp:ObjectDataSource ID="mCategoryObjectDataSource" runat="server"
    TypeName="AlreRio.Modules.FAQ.Components.FAQController"
    DataObjectTypeName="AlreRio.Modules.FAQ.Components.FAQCategoryDefinitionInfo"
    SelectMethod="GetFAQCategoryDefinition" InsertMethod="CreateFAQCategoryDefinition"
    UpdateMethod="UpdateFAQCategoryDefinition" DeleteMethod="DeleteFAQCategoryDefinition">
    <SelectParameters>
        <asp:ControlParameter Name="CategoryDefinitionID" ControlID="mCategoryGridView" PropertyName="SelectedValue" Type="Int64" />
    </SelectParameters>
</asp:ObjectDataSource>
<asp:GridView ID="mCategoryGridView" runat="server" DataSourceID="mCategoryListObjectDataSource"
    DataKeyNames="CategoryDefinitionID" AutoGenerateColumns="false" CellPadding="3">
    <Columns>
        <asp:CommandField ShowSelectButton="true" SelectText="Edit" />
        <asp:BoundField DataField="CategoryName" HeaderText="CategoryName" />
    </Columns>
</asp:GridView>
<p><asp:LinkButton ID="cmdInsert" runat="server" CssClass="CommandButton" Text="Add Category" CausesValidation="false" /></p>
<asp:DetailsView ID="mCategoryDetailsView" runat="server" DataSourceID="mCategoryObjectDataSource"
    DataKeyNames="CategoryDefinitionID" AutoGenerateRows="false" DefaultMode="Edit" CellPadding="3">
    <Fields>
        <asp:TemplateField HeaderText="CategoryName">
            <ItemTemplate><%# Eval("CategoryName") %></ItemTemplate>
            <EditItemTemplate>
                <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="50" Text='<%# Bind("CategoryName") %>' />
                <asp:RequiredFieldValidator ID="requiredValidatorCategory" runat="server" ControlToValidate="txtCategoryName"
                    Display="Dynamic" CssClass="NormalRed" ErrorMessage="Please enter the category name." />
            </EditItemTemplate>
            <InsertItemTemplate>
                <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="50" Text='<%# Bind("CategoryName") %>' />
                <asp:RequiredFieldValidator ID="requiredValidatorCategory" runat="server" ControlToValidate="txtCategoryName"
                    Display="Dynamic" CssClass="NormalRed" ErrorMessage="Please enter the category name." />
            </InsertItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField ShowHeader="false">
            <EditItemTemplate>
                <asp:LinkButton ID="cmdUpdate" runat="server" CssClass="CommandButton" CommandName="Update" Text="Update" />
                <asp:LinkButton ID="cmdDelete" runat="server" CssClass="CommandButton" CommandName="Delete" Text="Delete" CausesValidation="false" />
                <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
            </EditItemTemplate>
            <InsertItemTemplate>
                <asp:LinkButton ID="cmdSave" runat="server" CssClass="CommandButton" CommandName="Insert" Text="Insert" />
                <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
            </InsertItemTemplate>
        </asp:TemplateField>
    </Fields>
</asp:DetailsView>
