namespace AlreRio.Modules.CityTaxLocator.Controls
{
    public partial class AdditionResourceControl
    {
        protected global::DotNetNuke.UI.WebControls.DNNLabelEdit lblContent;
        protected global::DotNetNuke.UI.WebControls.DNNToolBar tbEIPHTML;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbEdit;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbSave;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbCancel;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbBold;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbItalic;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbUnderline;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbJustifyLeft;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbJustifyCenter;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbJustifyRight;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbOrderedList;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbUnorderedList;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbOutdent;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbIndent;
        protected global::DotNetNuke.UI.WebControls.DNNToolBarButton tbCreateLink;
    }
}
