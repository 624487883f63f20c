/*
 * Shows a single text message: ShowMessage sets the label text and makes the control visible for
 * the rest of the request.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace AlreRio.Modules.CityTaxLocator.Controls
{
    public partial class MessageControl : System.Web.UI.UserControl
    {
        public void ShowMessage(string message)
        {
            this.Visible = true;
            mMessageLabel.Text = message;
        }
    }
}
