/*
 * Replaces the city tax data from an uploaded file. The click handler saves the posted file to a
 * temporary path, hands it to UpdateToDB, and deletes the temporary file whatever happens.
 * UpdateToDB streams the file into the controller and appends progress labels, before and after
 * record counts, and a link back to the search page.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using AlreRio.Modules.CityTaxLocator.Components;

namespace AlreRio.Modules.CityTaxLocator
{
    public partial class UploadData : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        protected void mUpdateFileButton_Click(object sender, EventArgs e)
        {
            // An empty or missing upload does nothing and shows no message.
            if (mDataFile.PostedFile.ContentLength > 0)
            {
                string strFileName = Path.GetTempFileName();

                try
                {
                    mDataFile.PostedFile.SaveAs(strFileName);
                    UpdateToDB(strFileName);
                }
                finally
                {
                    // This runs after UpdateToDB has closed its stream, so the file is no longer
                    // held open when it is deleted.
                    File.Delete(strFileName);
                }
            }
        }

        private void UpdateToDB(string filePath)
        {
            var readStream = new FileStream(filePath, FileMode.Open);

            try
            {
                CityTaxLocatorController controller = new CityTaxLocatorController();

                var totalRecords = controller.GetCityTaxRecordCount();
                var showMessage = String.Format(Localization.GetString("TotaleRecords.Prior", this.LocalResourceFile), totalRecords.ToString());
                ShowMessage(showMessage);

                // Counts are read on both sides of the load, so the messages show, for example,
                // 1200 records before and 1350 after.
                controller.UpdateCityTaxInfo(readStream);

                ShowMessage(Localization.GetString("LoadingNewData.Text", this.LocalResourceFile));

                var totalNewRecords = controller.GetCityTaxRecordCount();
                showMessage = String.Format(Localization.GetString("TotaleRecords.After", this.LocalResourceFile), totalNewRecords.ToString());
                ShowMessage(showMessage);

                ShowMessage(Localization.GetString("Finished.Text", this.LocalResourceFile));

                var returnHyperLink = new HyperLink();
                returnHyperLink.Text = "Return to Search";
                returnHyperLink.NavigateUrl = Globals.NavigateURL(TabId);
                this.Controls.Add(returnHyperLink);
            }
            finally
            {
                readStream.Close();
            }
        }

        private void ShowMessage(string str)
        {
            var messageLabel = new Label();
            messageLabel.CssClass = "Normal";
            messageLabel.Text = str;

            // Labels are appended to this control in call order, so messages render after the
            // upload form in the order they were shown.
            this.Controls.Add(messageLabel);
        }
    }
}
