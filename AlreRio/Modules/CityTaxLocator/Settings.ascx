<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.Settings" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<table class="Settings">
<tr>
    <td valign="top"><dnn:LabelControl ID="lblHeaderTemplate" runat="server" Suffix=":" /></td>
    <td><dnn:TextEditor ID="txtHeaderTemplate" runat="server" /></td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblFooterTemplate" runat="server" Suffix=":" /></td>
    <td><dnn:TextEditor ID="txtFooterTemplate" runat="server" /></td>
</tr>
</table>
