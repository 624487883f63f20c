<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.ViewCityTaxLocator" %>
<%@ Register TagPrefix="alr" TagName="MessageControl" Src="Controls/MessageControl.ascx" %>
<%@ Register TagPrefix="alr" TagName="AdditionResourceControl" Src="Controls/AdditionResourceControl.ascx" %>
<script type="text/javascript">
// Enter in a search box presses the search button (and is not typed); any other key is typed.
function GetFocus(buttonId) {
    var e = window.event;
    if (e && (e.keyCode || e.which) == 13) {
        document.getElementById(buttonId).click();
        return false;
    }
    return true;
}
</script>
<asp:PlaceHolder ID="mHeaderSettingPlaceHolder" runat="server" />
<table class="CityTaxSearch">
<tr>
    <td class="SubHead">State:</td>
    <td><asp:DropDownList ID="mStateDropDown" runat="server" /></td>
</tr>
<tr>
    <td class="SubHead">City:</td>
    <td><asp:TextBox ID="mCityTextBox" runat="server" /> <span class="Normal">(the first two letters or more)</span></td>
</tr>
<tr>
    <td class="SubHead">or Local Code:</td>
    <td><asp:TextBox ID="mCodeTextBox" runat="server" /></td>
</tr>
<tr>
    <td></td>
    <td><asp:ImageButton ID="mSearchButton" runat="server" ImageUrl="images/search.gif" AlternateText="Search" ToolTip="Search" OnClick="mSearchButton_Click" /></td>
</tr>
</table>
<alr:MessageControl ID="mMessageControl" runat="server" Visible="false" EnableViewState="false" />
<asp:PlaceHolder ID="mPlaceHolder" runat="server" />
<asp:DataList ID="mDataDataList" runat="server" Visible="false" EnableViewState="false" CssClass="CityTaxResults">
    <ItemTemplate>
        <table class="CityTaxRecord">
        <tr>
            <td colspan="4" class="SubHead">
                <asp:HyperLink ID="mDetailLink" runat="server" NavigateUrl='<%# EditUrl("CityTaxID", Eval("CityTaxID").ToString(), "ViewDetail") %>' Text='<%# Server.HtmlEncode((string)Eval("LocalName")) %>' />,
                <%# Server.HtmlEncode((string)Eval("State")) %>
            </td>
        </tr>
        <tr>
            <td class="SubHead">County:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("CountyName")) %></td>
            <td class="SubHead">Local code:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("LocalCD")) %></td>
        </tr>
        <tr>
            <td class="SubHead">Local rate:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("LocRate")) %></td>
            <td class="SubHead">School rate:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("SchlRate")) %></td>
        </tr>
        <tr>
            <td class="SubHead">Withholding rate:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("WhRate")) %></td>
            <td class="SubHead">Resident indicator:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("ResInd")) %></td>
        </tr>
        <tr>
            <td class="SubHead">W-2 name:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("W2Name")) %></td>
            <td class="SubHead">Additional jurisdiction:</td><td class="Normal"><%# Server.HtmlEncode((string)Eval("AdditionalJur")) %></td>
        </tr>
        <tr>
            <td class="SubHead">Comments:</td><td colspan="3" class="Normal"><%# Server.HtmlEncode((string)Eval("Comments")) %></td>
        </tr>
        </table>
    </ItemTemplate>
</asp:DataList>
<asp:HyperLink ID="mPrintTable" runat="server" Visible="false" EnableViewState="false" CssClass="CommandButton" NavigateUrl="javascript:window.print();"><img id="Img1" runat="server" src="images/print.gif" alt="" /> Print</asp:HyperLink>
<alr:AdditionResourceControl ID="mAdditionResourceControl" runat="server" Visible="false" />
<div id="mLastUpdatePrompt" runat="server" class="Normal"></div>
<asp:PlaceHolder ID="mFooterSettingPlaceHolder" runat="server" />
