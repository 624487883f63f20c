namespace AlreRio.Modules.Glossary
{
    public partial class EditGlossary
    {
        protected global::System.Web.UI.UserControl lblTerm;
        protected global::System.Web.UI.WebControls.TextBox mTermTextBox;
        protected global::System.Web.UI.WebControls.Label mTermValidator;
        protected global::System.Web.UI.UserControl lblDefinition;
        protected global::System.Web.UI.WebControls.TextBox mDefinitionTextBox;
        protected global::System.Web.UI.WebControls.Label mDefinitionValidator;
        protected global::System.Web.UI.UserControl lblCategory;
        protected global::System.Web.UI.WebControls.CheckBoxList mCategoryCheckBoxs;
        protected global::System.Web.UI.WebControls.Label mCategoryValidator;
        protected global::System.Web.UI.WebControls.LinkButton cmdUpdate;
        protected global::System.Web.UI.WebControls.LinkButton cmdDelete;
        protected global::System.Web.UI.WebControls.LinkButton cmdCancel;
    }
}
