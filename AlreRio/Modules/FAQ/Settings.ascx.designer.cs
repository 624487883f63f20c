namespace AlreRio.Modules.FAQ
{

    public partial class Settings
    {
        protected global::System.Web.UI.UserControl lblHeaderTemplate;
        protected global::System.Web.UI.UserControl txtHeaderTemplate;
        protected global::System.Web.UI.UserControl lblFooterTemplate;
        protected global::System.Web.UI.UserControl txtFooterTemplate;
    }
}
