namespace AlreRio.Modules.CityTaxLocator
{
    public partial class ViewDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mCityTaxInfodiv;
        protected global::System.Web.UI.WebControls.HyperLink mEditHyperlink;
        protected global::System.Web.UI.WebControls.HyperLink mSearchHyperLink;
    }
}
