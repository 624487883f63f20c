namespace AlreRio.Modules.CityTaxLocator
{
    public partial class UploadData
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputFile mDataFile;
        protected global::System.Web.UI.WebControls.Button mUpdateFileButton;
    }
}
