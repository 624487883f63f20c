using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Linq;

namespace AlreRio.Modules.FAQ.Components
{
    /// <summary>
    /// Adds nothing to DataProvider. Constructing it runs only the base constructor.
    /// </summary>
    public class SqlDataProvider : DataProvider
    {
        #region Constructors

        public SqlDataProvider() : base()
        {
        }

        #endregion
    }
}
