namespace AlreRio.Modules.CityTaxLocator
{
    public partial class EditCityTaxLocator
    {
        protected global::System.Web.UI.WebControls.TextBox mStateTextBox;
        protected global::System.Web.UI.WebControls.TextBox mLocalNameTextBox;
        protected global::System.Web.UI.WebControls.TextBox mLocRateTextBox;
        protected global::System.Web.UI.WebControls.TextBox mSchlRateTextBox;
        protected global::System.Web.UI.WebControls.TextBox mWhRateTextBox;
        protected global::System.Web.UI.WebControls.TextBox mW2NameTextBox;
        protected global::System.Web.UI.WebControls.TextBox mLocalCDTextBox;
        protected global::System.Web.UI.WebControls.TextBox mResIndTextBox;
        protected global::System.Web.UI.WebControls.TextBox mCountyNameTextBox;
        protected global::System.Web.UI.WebControls.TextBox mAdditionalJurTextBox;
        protected global::System.Web.UI.WebControls.TextBox mCommentsTextBox;
        protected global::System.Web.UI.WebControls.LinkButton cmdUpdate;
        protected global::System.Web.UI.WebControls.LinkButton cmdDelete;
        protected global::System.Web.UI.WebControls.LinkButton cmdCancel;
    }
}
