/*
 * Edit form for one city tax record, chosen by the CityTaxID request parameter. On the first load
 * the text boxes are filled from the stored record. Update copies every box into a new CityTaxInfo
 * with the same ID and saves it, Delete removes the record, and Cancel only navigates away; all
 * three return to the module's tab. Load errors, and errors in Delete and Cancel, go to the
 * DotNetNuke module error display.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using AlreRio.Modules.CityTaxLocator.Components;

namespace AlreRio.Modules.CityTaxLocator
{
    public partial class EditCityTaxLocator : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region Private Fields
        /// <summary>
        /// Zero means the request parameter has not been read yet.
        /// </summary>
        private long cityTaxID = 0;
        #endregion

        #region Public Properties

        private long CityTaxID
        {
            get
            {
                // The parameter is parsed once per request. A missing parameter leaves the ID at
                // 0, and a non-numeric value makes Convert.ToInt64 throw.
                if (cityTaxID == 0 && Request.Params["CityTaxID"] != null)
                    cityTaxID = Convert.ToInt64(Request.Params["CityTaxID"]);

                return cityTaxID;
            }
        }
        #endregion

        #region Private Methods

        private void PopulateCityTaxLocator()
        {
            var controller = new CityTaxLocatorController();
            var cityTax = controller.GetCityTaxByID(CityTaxID);
            if (cityTax != null)
            {
                mStateTextBox.Text = cityTax.State;
                mLocalNameTextBox.Text = cityTax.LocalName;
                mLocRateTextBox.Text = cityTax.LocRate;
                mSchlRateTextBox.Text = cityTax.SchlRate;
                mWhRateTextBox.Text = cityTax.WhRate;
                mW2NameTextBox.Text = cityTax.W2Name;
                mLocalCDTextBox.Text = cityTax.LocalCD;
                mResIndTextBox.Text = cityTax.ResInd;
                mCountyNameTextBox.Text = cityTax.CountyName;
                mAdditionalJurTextBox.Text = cityTax.AdditionalJur;
                mCommentsTextBox.Text = cityTax.Comments;
            }
            else
            {
                // A missing record is reported as a module load error instead of showing an empty
                // form.
                var ex = new ArgumentException("The record you select has been deleted!");
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Filling only on the first request keeps the user's edits in the boxes when
                // Update posts back; refilling would overwrite them with the stored values.
                if (!Page.IsPostBack)
                {
                    PopulateCityTaxLocator();
                }
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        protected void cmdUpdate_Click(object sender, EventArgs e)
        {
            var cityTaxInfo = new CityTaxInfo();
            // The ID is read from the request again, so without CityTaxID in the posted request it
            // stays 0.
            cityTaxInfo.CityTaxID = CityTaxID;
            cityTaxInfo.State = mStateTextBox.Text;
            cityTaxInfo.LocalName = mLocalNameTextBox.Text;
            cityTaxInfo.LocRate = mLocRateTextBox.Text;
            cityTaxInfo.SchlRate = mSchlRateTextBox.Text;
            cityTaxInfo.WhRate = mWhRateTextBox.Text;
            cityTaxInfo.W2Name = mW2NameTextBox.Text;
            cityTaxInfo.LocalCD = mLocalCDTextBox.Text;
            cityTaxInfo.ResInd = mResIndTextBox.Text;
            cityTaxInfo.CountyName = mCountyNameTextBox.Text;
            cityTaxInfo.AdditionalJur = mAdditionalJurTextBox.Text;
            cityTaxInfo.Comments = mCommentsTextBox.Text;

            CityTaxLocatorController controller = new CityTaxLocatorController();
            controller.UpdateCityTaxInfo(cityTaxInfo);

            // Passing true ends the response right after the redirect, so nothing after this call
            // runs.
            Response.Redirect(Globals.NavigateURL(TabId), true);
        }

        protected void cmdDelete_Click(object sender, EventArgs e)
        {
            try
            {
                CityTaxLocatorController controller = new CityTaxLocatorController();
                controller.DeleteCityTaxByID(CityTaxID);

                Response.Redirect(Globals.NavigateURL(TabId), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }

        }

        protected void cmdCancel_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect(Globals.NavigateURL(TabId), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        #endregion
    }
}
