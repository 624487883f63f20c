namespace AlreRio.Modules.FAQ
{

    public partial class EditFAQ
    {
        protected global::System.Web.UI.UserControl lblQuestion;
        protected global::System.Web.UI.WebControls.TextBox mQuestionTextBox;
        protected global::System.Web.UI.WebControls.Label mQuestionValidator;
        protected global::System.Web.UI.UserControl lblAnswer;
        protected global::System.Web.UI.WebControls.TextBox mAnswerTextBox;
        protected global::System.Web.UI.WebControls.Label mAnswerValidator;
        protected global::System.Web.UI.UserControl lblCategory;
        protected global::System.Web.UI.WebControls.CheckBoxList mCategoryCheckBoxs;
        protected global::System.Web.UI.WebControls.Label mCategoryValidator;
        protected global::System.Web.UI.WebControls.LinkButton cmdUpdate;
        protected global::System.Web.UI.WebControls.LinkButton cmdDelete;
        protected global::System.Web.UI.WebControls.LinkButton cmdCancel;
    }
}
