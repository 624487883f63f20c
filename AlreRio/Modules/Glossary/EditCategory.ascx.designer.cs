namespace AlreRio.Modules.Glossary
{
    public partial class EditCategory
    {
        protected global::System.Web.UI.WebControls.GridView mCategoryGridView;
        protected global::System.Web.UI.WebControls.LinkButton cmdInsert;
        protected global::System.Web.UI.WebControls.DetailsView mCategoryDetailsView;
        protected global::System.Web.UI.WebControls.ObjectDataSource mCategoryListObjectDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource mCategoryObjectDataSource;
    }
}
