<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.EditCityTaxLocator" %>
<table class="EditCityTax">
<tr>
    <td class="SubHead">State:</td>
    <td><asp:TextBox ID="mStateTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Local name:</td>
    <td><asp:TextBox ID="mLocalNameTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">County:</td>
    <td><asp:TextBox ID="mCountyNameTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Local code:</td>
    <td><asp:TextBox ID="mLocalCDTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Local rate:</td>
    <td><asp:TextBox ID="mLocRateTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">School rate:</td>
    <td><asp:TextBox ID="mSchlRateTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Withholding rate:</td>
    <td><asp:TextBox ID="mWhRateTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Resident indicator:</td>
    <td><asp:TextBox ID="mResIndTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">W-2 name:</td>
    <td><asp:TextBox ID="mW2NameTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Additional jurisdiction:</td>
    <td><asp:TextBox ID="mAdditionalJurTextBox" runat="server" Columns="50" /></td>
</tr>
<tr>
    <td class="SubHead">Comments:</td>
    <td><asp:TextBox ID="mCommentsTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></td>
</tr>
</table>
<p>
    <asp:LinkButton ID="cmdUpdate" runat="server" CssClass="CommandButton" Text="Update" OnClick="cmdUpdate_Click" />
    <asp:LinkButton ID="cmdDelete" runat="server" CssClass="CommandButton" Text="Delete" OnClick="cmdDelete_Click" OnClientClick="return confirm('Delete this record?');" />
    <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" Text="Cancel" OnClick="cmdCancel_Click" CausesValidation="false" />
</p>
