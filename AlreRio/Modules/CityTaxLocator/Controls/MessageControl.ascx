<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.Controls.MessageControl" %>
<div class="CityTaxMessage"><asp:Label ID="mMessageLabel" runat="server" CssClass="NormalRed" /></div>
