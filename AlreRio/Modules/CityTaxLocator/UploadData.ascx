<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.UploadData" %>
<p class="Normal">Choose the tax data file (fixed-width text). The upload replaces every record.</p>
<p>
    <input type="file" id="mDataFile" runat="server" />
    <asp:Button ID="mUpdateFileButton" runat="server" Text="Upload" OnClick="mUpdateFileButton_Click" />
</p>
