<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.Glossary.EditGlossary" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<table class="GlossaryEdit">
<tr>
    <td valign="top"><dnn:LabelControl ID="lblTerm" runat="server" ControlName="mTermTextBox" /></td>
    <td>
        <asp:TextBox ID="mTermTextBox" runat="server" MaxLength="200" Columns="60" />
        <asp:Label ID="mTermValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please enter a term." />
    </td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblDefinition" runat="server" ControlName="mDefinitionTextBox" /></td>
    <td>
        <asp:TextBox ID="mDefinitionTextBox" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
        <asp:Label ID="mDefinitionValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please enter a definition." />
    </td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblCategory" runat="server" /></td>
    <td>
        <asp:CheckBoxList ID="mCategoryCheckBoxs" runat="server" RepeatLayout="Flow" />
        <asp:Label ID="mCategoryValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please choose at least one category." />
    </td>
</tr>
</table>
<p>
    <asp:LinkButton ID="cmdUpdate" runat="server" CssClass="CommandButton" Text="Update" OnClick="cmdUpdate_Click" />
    <asp:LinkButton ID="cmdDelete" runat="server" CssClass="CommandButton" Text="Delete" CausesValidation="false" OnClick="cmdDelete_Click" OnClientClick="return confirm('Delete this term?');" />
    <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" Text="Cancel" CausesValidation="false" OnClick="cmdCancel_Click" />
</p>
