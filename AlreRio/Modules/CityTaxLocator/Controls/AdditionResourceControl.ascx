<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlreRio.Modules.CityTaxLocator.Controls.AdditionResourceControl" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.WebControls" Assembly="DotNetNuke" %>
<div class="CityTaxAdditionResource">
<div class="SubHead">Additional Resources</div>
<div>
<dnn:DNNToolBar ID="tbEIPHTML" runat="server" CssClass="ToolBar">
    <dnn:DNNToolBarButton ID="tbEdit" runat="server" ToolTip="Edit" ControlAction="edit" />
    <dnn:DNNToolBarButton ID="tbSave" runat="server" ToolTip="Save" ControlAction="save" />
    <dnn:DNNToolBarButton ID="tbCancel" runat="server" ToolTip="Cancel" ControlAction="cancel" />
    <dnn:DNNToolBarButton ID="tbBold" runat="server" ToolTip="Bold" ControlAction="bold" />
    <dnn:DNNToolBarButton ID="tbItalic" runat="server" ToolTip="Italic" ControlAction="italic" />
    <dnn:DNNToolBarButton ID="tbUnderline" runat="server" ToolTip="Underline" ControlAction="underline" />
    <dnn:DNNToolBarButton ID="tbJustifyLeft" runat="server" ToolTip="JustifyLeft" ControlAction="justifyleft" />
    <dnn:DNNToolBarButton ID="tbJustifyCenter" runat="server" ToolTip="JustifyCenter" ControlAction="justifycenter" />
    <dnn:DNNToolBarButton ID="tbJustifyRight" runat="server" ToolTip="JustifyRight" ControlAction="justifyright" />
    <dnn:DNNToolBarButton ID="tbOrderedList" runat="server" ToolTip="OrderedList" ControlAction="orderedlist" />
    <dnn:DNNToolBarButton ID="tbUnorderedList" runat="server" ToolTip="UnorderedList" ControlAction="unorderedlist" />
    <dnn:DNNToolBarButton ID="tbOutdent" runat="server" ToolTip="Outdent" ControlAction="outdent" />
    <dnn:DNNToolBarButton ID="tbIndent" runat="server" ToolTip="Indent" ControlAction="indent" />
    <dnn:DNNToolBarButton ID="tbCreateLink" runat="server" ToolTip="CreateLink" ControlAction="createlink" />
</dnn:DNNToolBar>
</div>
<div><dnn:DNNLabelEdit ID="lblContent" runat="server" CssClass="Normal" OnUpdateLabel="lblContent_UpdateLabel" /></div>
</div>
