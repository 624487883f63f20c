<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.Glossary.Settings" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<table class="GlossarySettings">
<tr>
    <td valign="top"><dnn:LabelControl ID="lblHeaderTemplate" runat="server" /></td>
    <td><dnn:TextEditor ID="txtHeaderTemplate" runat="server" /></td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblFooterTemplate" runat="server" /></td>
    <td><dnn:TextEditor ID="txtFooterTemplate" runat="server" /></td>
</tr>
</table>
