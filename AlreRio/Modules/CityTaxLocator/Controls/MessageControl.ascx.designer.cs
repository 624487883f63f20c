namespace AlreRio.Modules.CityTaxLocator.Controls
{
    public partial class MessageControl
    {
        protected global::System.Web.UI.WebControls.Label mMessageLabel;
    }
}
