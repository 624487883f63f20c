<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.ViewDetail" %>
<div id="mCityTaxInfodiv" runat="server" class="CityTaxDetail">
<% if (CityTax == null) { %>
    <p class="NormalRed">This record is no longer in the tax data.</p>
<% } else { %>
    <table>
    <tr><td class="SubHead">Local name:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.LocalName) %></td></tr>
    <tr><td class="SubHead">State:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.State) %></td></tr>
    <tr><td class="SubHead">County:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.CountyName) %></td></tr>
    <tr><td class="SubHead">Local code:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.LocalCD) %></td></tr>
    <tr><td class="SubHead">Local rate:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.LocRate) %></td></tr>
    <tr><td class="SubHead">School rate:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.SchlRate) %></td></tr>
    <tr><td class="SubHead">Withholding rate:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.WhRate) %></td></tr>
    <tr><td class="SubHead">Resident indicator:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.ResInd) %></td></tr>
    <tr><td class="SubHead">W-2 name:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.W2Name) %></td></tr>
    <tr><td class="SubHead">Additional jurisdiction:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.AdditionalJur) %></td></tr>
    <tr><td class="SubHead">Comments:</td><td class="Normal"><%= Server.HtmlEncode(CityTax.Comments) %></td></tr>
    </table>
<% } %>
</div>
<p>
    <asp:HyperLink ID="mEditHyperlink" runat="server" CssClass="CommandButton" Text="Edit" />
    <asp:HyperLink ID="mSearchHyperLink" runat="server" CssClass="CommandButton" Text="Back to Search" />
</p>
