namespace AlreRio.Modules.Glossary
{
    public partial class ViewGlossary
    {
        protected global::System.Web.UI.WebControls.PlaceHolder mHeaderSettingPlaceHolder;
        protected global::System.Web.UI.WebControls.LinkButton mlnkGlossary;
        protected global::System.Web.UI.WebControls.Repeater mCategoryList;
        protected global::System.Web.UI.WebControls.Label lblSearchTerm;
        protected global::System.Web.UI.WebControls.TextBox mFilterTextBox;
        protected global::System.Web.UI.WebControls.Label lblIn;
        protected global::System.Web.UI.WebControls.DropDownList mCategoryDropDownList;
        protected global::System.Web.UI.WebControls.LinkButton mSearchButton;
        protected global::System.Web.UI.WebControls.Label lblSelectLetter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mNavLetter;
        protected global::System.Web.UI.WebControls.Label lblResults;
        protected global::System.Web.UI.WebControls.Repeater mResultList;
        protected global::System.Web.UI.WebControls.PlaceHolder mFooterSettingPlaceHolder;
    }
}
