<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.FAQ.EditFAQ" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<table class="EditFAQ">
<tr>
    <td valign="top"><dnn:LabelControl ID="lblQuestion" runat="server" ControlName="mQuestionTextBox" Suffix=":" /></td>
    <td>
        <asp:TextBox ID="mQuestionTextBox" runat="server" TextMode="MultiLine" Rows="3" Columns="60" />
        <asp:Label ID="mQuestionValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please enter the question." />
    </td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblAnswer" runat="server" ControlName="mAnswerTextBox" Suffix=":" /></td>
    <td>
        <asp:TextBox ID="mAnswerTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="60" />
        <asp:Label ID="mAnswerValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please enter the answer." />
    </td>
</tr>
<tr>
    <td valign="top"><dnn:LabelControl ID="lblCategory" runat="server" ControlName="mCategoryCheckBoxs" Suffix=":" /></td>
    <td>
        <asp:CheckBoxList ID="mCategoryCheckBoxs" runat="server" RepeatColumns="3" />
        <asp:Label ID="mCategoryValidator" runat="server" CssClass="NormalRed" Visible="false" Text="Please choose at least one category." />
    </td>
</tr>
</table>
<p>
    <asp:LinkButton ID="cmdUpdate" runat="server" CssClass="CommandButton" Text="Update" OnClick="cmdUpdate_Click" />
    <asp:LinkButton ID="cmdDelete" runat="server" CssClass="CommandButton" Text="Delete" OnClick="cmdDelete_Click" OnClientClick="return confirm('Delete this FAQ?');" />
    <asp:LinkButton ID="cmdCancel" runat="server" CssClass="CommandButton" Text="Cancel" OnClick="cmdCancel_Click" />
</p>
