namespace AlreRio.Modules.FAQ
{
    public partial class ViewFAQ
    {
        protected System.Web.UI.WebControls.PlaceHolder mHeaderSettingPlaceHolder;

        protected System.Web.UI.WebControls.LinkButton mlnkFAQCategory;

        protected System.Web.UI.WebControls.Repeater mCategoryList;

        protected System.Web.UI.WebControls.Label lblSearchFAQ;

        protected System.Web.UI.WebControls.TextBox mFilterTextBox;

        protected System.Web.UI.WebControls.DropDownList mCategoryDropDownList;

        protected System.Web.UI.WebControls.LinkButton mSearchButton;

        protected System.Web.UI.WebControls.Label lblResults;

        protected System.Web.UI.WebControls.Repeater mResultList;

        protected System.Web.UI.WebControls.LinkButton mPreLink;

        protected System.Web.UI.WebControls.LinkButton mNextLink;

        protected System.Web.UI.WebControls.PlaceHolder mFooterSettingPlaceHolder;
    }
}
