/*
 * Detail page for one city tax record, chosen by the CityTaxID request parameter. Page_Load points
 * the edit link at the edit control for that ID, shows it only to editors, and points the search
 * link back to the module's tab. The record itself is loaded lazily through CityTax on first
 * access.
 */
using System;
using System.Xml.XPath;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using AlreRio.Modules.CityTaxLocator.Components;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AlreRio.Modules.CityTaxLocator
{
    public partial class ViewDetail : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region Private Fields
        private long cityTaxID = 0;
        #endregion

        #region Public Properties

        private long CityTaxID
        {
            get
            {
                // A missing parameter leaves the ID at 0; a non-numeric value makes
                // Convert.ToInt64 throw.
                if (cityTaxID == 0 && Request.Params["CityTaxID"] != null)
                    cityTaxID = Convert.ToInt64(Request.Params["CityTaxID"]);

                return cityTaxID;
            }
        }

        private CityTaxInfo cityTaxInfo = null;
        public CityTaxInfo CityTax
        {
            get
            {
                // The record is loaded at most once per request, unless the lookup returned null,
                // in which case the next access queries again.
                if (cityTaxInfo == null)
                {
                    var controller = new CityTaxLocatorController();
                    cityTaxInfo = controller.GetCityTaxByID(CityTaxID);
                }

                return cityTaxInfo;
            }
            set
            {
                cityTaxInfo = value;
            }
        }

        #endregion

        #region Private Methods

        private void PopulateInfo()
        {
            mEditHyperlink.NavigateUrl = EditUrl("CityTaxID", CityTaxID.ToString());
            mEditHyperlink.Visible = this.IsEditable;

            mSearchHyperLink.NavigateUrl = Globals.NavigateURL(TabId);
        }

        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            PopulateInfo();
        }
        #endregion
    }
}
