namespace AlreRio.Modules.CityTaxLocator
{
    public partial class ViewCityTaxLocator
    {
        protected global::System.Web.UI.WebControls.PlaceHolder mHeaderSettingPlaceHolder;
        protected global::System.Web.UI.WebControls.DropDownList mStateDropDown;
        protected global::System.Web.UI.WebControls.TextBox mCityTextBox;
        protected global::System.Web.UI.WebControls.TextBox mCodeTextBox;
        protected global::System.Web.UI.WebControls.ImageButton mSearchButton;
        protected global::System.Web.UI.WebControls.HyperLink mPrintTable;
        protected global::System.Web.UI.HtmlControls.HtmlImage Img1;
        protected global::System.Web.UI.WebControls.PlaceHolder mPlaceHolder;
        protected global::AlreRio.Modules.CityTaxLocator.Controls.MessageControl mMessageControl;
        protected global::System.Web.UI.WebControls.DataList mDataDataList;
        protected global::AlreRio.Modules.CityTaxLocator.Controls.AdditionResourceControl mAdditionResourceControl;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mLastUpdatePrompt;
        protected global::System.Web.UI.WebControls.PlaceHolder mFooterSettingPlaceHolder;
    }
}
