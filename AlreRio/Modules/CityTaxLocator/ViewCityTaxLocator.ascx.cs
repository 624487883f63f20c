/*
 * Public search page for city tax records. Each request adds the modal box scripts and stylesheet
 * to the page head, fills the header and footer from module settings or resource defaults, and
 * wires key presses in the city and code boxes to the search button. It also fills the state list
 * on the first request only and shows the last update date. A search validates its inputs, asks
 * CityTaxLocatorController for matches, binds them to mDataDataList through a DataTable, and
 * reports no match or several matches through mMessageControl. The additional comment control is
 * shown only while no results are listed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Security;
using AlreRio.Modules.CityTaxLocator.Components;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.WebControls;

namespace AlreRio.Modules.CityTaxLocator
{
    public partial class ViewCityTaxLocator : DotNetNuke.Entities.Modules.PortalModuleBase, IActionable
    {
        #region private

        /// <summary>
        /// Cached per request; null means the settings have not been read yet.
        /// </summary>
        private string headerTemplate = null;
        private string footerTemplate = null;
        private string HeaderTemplate
        {
            get
            {
                if (headerTemplate == null)
                {
                    // A setting saved as an empty string falls back to the localized default, the
                    // same as a missing one.
                    if (!String.IsNullOrEmpty((string)Settings["headertemplate"]))
                        headerTemplate = (string)Settings["headertemplate"];
                    else
                        headerTemplate = Localization.GetString("HeaderTemplate.Text", this.LocalResourceFile);
                }

                return headerTemplate;
            }
        }

        private string FooterTemplate
        {
            get
            {
                // Unlike the header, an empty cached value is resolved again on every access.
                if (String.IsNullOrEmpty(footerTemplate))
                {
                    if (!String.IsNullOrEmpty((string)Settings["footertemplate"]))
                        footerTemplate = (string)Settings["footertemplate"];
                    else
                        footerTemplate = Localization.GetString("FooterTemplate.Text", this.LocalResourceFile);
                }

                return footerTemplate;
            }
        }
        
        private void RegisterModalBox()
        {
            var scriptFiles = new List<String>();
            // prototype.js must come before scriptaculous and its effects, which build on it, so
            // the list order is the load order.
            scriptFiles.AddRange(new String[] {
                @"~/DesktopModules/AlreRio.CityTaxLocator/includes/lib/prototype.js",
                @"~/DesktopModules/AlreRio.CityTaxLocator/includes/lib/scriptaculous.js?load=effects",
                @"~/DesktopModules/AlreRio.CityTaxLocator/includes/lib/effects.js",
                @"~/DesktopModules/AlreRio.CityTaxLocator/includes/modalbox.js",
            });
            // Header controls added at runtime are not kept across postbacks, so this runs on
            // every load.
            foreach (var scriptFile in scriptFiles)
            {
                var script = new HtmlGenericControl("script");
                script.Attributes.Add("type", "text/javascript");
                script.Attributes.Add("src", base.ResolveUrl(scriptFile));
                this.Page.Header.Controls.Add(script);
            }

            var css = new HtmlGenericControl("link");
            css.Attributes.Add("rel", "stylesheet");
            css.Attributes.Add("href", base.ResolveUrl(@"~/DesktopModules/AlreRio.CityTaxLocator/includes/modalbox.css"));
            css.Attributes.Add("media", "screen");
            this.Page.Header.Controls.Add(css);
        }

        private void PopulateTemplate()
        {
            var headLable = new Label();
            headLable.Text = HeaderTemplate;
            // Clearing first keeps a single label in each placeholder if this runs more than once
            // in a request.
            this.mHeaderSettingPlaceHolder.Controls.Clear();
            this.mHeaderSettingPlaceHolder.Controls.Add(headLable);

            var footerLabel = new Label();
            footerLabel.Text = FooterTemplate;
            this.mFooterSettingPlaceHolder.Controls.Clear();
            this.mFooterSettingPlaceHolder.Controls.Add(footerLabel);
        }

        private void SetPressDownEvent()
        {
            string buttonClientID = mSearchButton.ClientID;
            mCityTextBox.Attributes.Remove("onkeydown");
            mCodeTextBox.Attributes.Remove("onkeydown");

            // Both boxes call the client-side GetFocus function with the search button's client
            // ID, so key presses there are routed to that button.
            mCityTextBox.Attributes.Add("onkeydown", "return GetFocus('" + buttonClientID + "');");
            mCodeTextBox.Attributes.Add("onkeydown", "return GetFocus('" + buttonClientID + "');");
        }
        
        /// <summary>
        /// Returns true when at least one record matched. Invalid input returns false with no
        /// message. No match shows the not-found prompt and hides the list and print link. Two or
        /// more matches show the multiple prompt and still bind all of them.
        /// </summary>
        private bool Search(string state, string city, string code)
        {
            bool isValid = ValidateSearchParameter(state, city, code);
            if (!isValid)
                return false;

            var dataAvailable = false;
            var multipleRecordsFound = false;            

            string strHTML = "";
            var controller = new CityTaxLocatorController();
            var values = controller.SearchCityTax(state, city, code);

            dataAvailable = values.Count > 0;
            multipleRecordsFound = values.Count > 1;

            if (!dataAvailable)
            {
                strHTML = Localization.GetString("RecordNotBeFound.Prompt", this.LocalResourceFile);
                ShowMessage(city, code, strHTML);

                mDataDataList.Visible = false;
                mPrintTable.Visible = false;
            }
            else
            {
                if (multipleRecordsFound)
                {
                    strHTML = Localization.GetString("RecordBeFoundMultiple.Prompt", this.LocalResourceFile);
                    ShowMessage(city, code, strHTML);
                }

                BindData(values);
            }
            
            return dataAvailable;
        }

        private bool ValidateSearchParameter(string state, string city, string code)
        {
            // A non-blank local code alone is enough. Otherwise a state and a city of at least two
            // characters after trimming are required; for example, city " a " trims to "a", length
            // 1, and fails.
            if (!String.IsNullOrEmpty(code.Trim())) 
                return true;
            if (!String.IsNullOrEmpty(state) && !String.IsNullOrEmpty(city.Trim()) && city.Trim().Length >= 2)
                return true;

            return false;
        }

        private void ShowMessage(string city, string code, string strHTML)
        {
            string strShow = "";

            // The prompt is formatted with the field name as argument 0 and the entered value as
            // argument 1; a non-blank code takes precedence over the city.
            if (!String.IsNullOrEmpty(code.Trim()))
                strShow = String.Format(strHTML, "local code", code);
            else
                strShow = String.Format(strHTML, "city", city);
            
            mMessageControl.ShowMessage(strShow);
        }

        private void PopulateStates()
        {
            var controller = new CityTaxLocatorController();
            var values = controller.SearchStates();

            mStateDropDown.Items.Clear();
            foreach (string state in values)
            {
                mStateDropDown.Items.Add(state);
            }

            // Selecting index 0 means a state is always chosen whenever any exist.
            if (values.Count > 0)
                mStateDropDown.SelectedIndex = 0;
        }

        /// <summary>
        /// Selects the first item whose value equals value, falling back to index 0 when none
        /// matches; an empty list is left untouched.
        /// </summary>
        private void SetComboIndex(DropDownList combo, string value)
        {
            if (combo.Items.Count > 0)
            {
                for (int i = 0; i < combo.Items.Count; i++)
                {
                    if (combo.Items[i].Value == value)
                    {
                        combo.SelectedIndex = i;
                        return;
                    }
                }

                combo.SelectedIndex = 0;
            }
        }

        private void InitInfo()
        {
            var controller = new CityTaxLocatorController();
            // The last update date and the additional comment appear only once data exists; with
            // no records the prompt is cleared.
            if (controller.GetCityTaxRecordCount() > 0)
            {
                var comment = controller.GetCityTaxComment();
                var strShow = Localization.GetString("Update.Prompt", this.LocalResourceFile);

                mLastUpdatePrompt.InnerHtml = String.Format(strShow, comment.LastUpdate.ToLongDateString());
                // The comment control is shown only when no result list is visible.
                if (!mDataDataList.Visible)
                    mAdditionResourceControl.ShowMessage(this);
                else
                    mAdditionResourceControl.Visible = false;
            }
            else
            {
                mLastUpdatePrompt.InnerHtml = String.Empty;
            }
        }

        #endregion

        #region public

        /// <summary>
        /// Builds a DataTable with one row per record, replacing empty or null text fields with
        /// n/a, binds it to mDataDataList, shows the list and print link, and returns the table. An
        /// empty list binds an empty table but still makes both visible.
        /// </summary>
        public System.Data.DataTable BindData(List<CityTaxInfo> list)
        {
        	var table = new System.Data.DataTable();
        
        	// The CityTaxID column is typed Double, so the long IDs are converted when rows are
        	// set.
        	table.Columns.Add("CityTaxID", typeof(Double));
        	table.Columns.Add("AdditionalJur", typeof(string));
        	table.Columns.Add("Comments", typeof(string));
        	table.Columns.Add("CountyName", typeof(string));
        	table.Columns.Add("LocalCD", typeof(string));
        	table.Columns.Add("LocalName", typeof(string));
        	table.Columns.Add("LocRate", typeof(string));
        	table.Columns.Add("ResInd", typeof(string));
        	table.Columns.Add("SchlRate", typeof(string));
        	table.Columns.Add("State", typeof(string));
        	table.Columns.Add("W2Name", typeof(string));
        	table.Columns.Add("WhRate", typeof(string));
        
        	var NAText = "n/a";
        
        	foreach (var item in list)
        	{
        		var row = table.NewRow();
        		row["CityTaxID"] = item.CityTaxID;
        		row["AdditionalJur"] = String.IsNullOrEmpty(item.AdditionalJur) ? NAText : item.AdditionalJur;
        		row["Comments"] = String.IsNullOrEmpty(item.Comments) ? NAText : item.Comments;
        		row["CountyName"] = String.IsNullOrEmpty(item.CountyName) ? NAText : item.CountyName;
        		row["LocalCD"] = String.IsNullOrEmpty(item.LocalCD) ? NAText : item.LocalCD;
        		row["LocalName"] = String.IsNullOrEmpty(item.LocalName) ? NAText : item.LocalName;
        		row["LocRate"] = String.IsNullOrEmpty(item.LocRate) ? NAText : item.LocRate;
        		row["ResInd"] = String.IsNullOrEmpty(item.ResInd) ? NAText : item.ResInd;
        		row["SchlRate"] = String.IsNullOrEmpty(item.SchlRate) ? NAText : item.SchlRate;
        		row["State"] = String.IsNullOrEmpty(item.State) ? NAText : item.State;
        		row["W2Name"] = String.IsNullOrEmpty(item.W2Name) ? NAText : item.W2Name;
        		row["WhRate"] = String.IsNullOrEmpty(item.WhRate) ? NAText : item.WhRate;
        		table.Rows.Add(row);
         	}
        
        	mDataDataList.DataSource = table;
        	mDataDataList.DataBind();
        	mDataDataList.Visible = true;
        
            mPrintTable.Visible = true;
        
        	return table;
        }

        #endregion

        #region Event Handlers

        protected void Page_Load(Object sender, EventArgs e)
        {
            try
            {
                RegisterModalBox();

                PopulateTemplate();
                SetPressDownEvent();

                // The state list is filled only on the first request; on postbacks its items and
                // selection come back from view state.
                if (!IsPostBack)
                {
                    PopulateStates();
                }

                // A DropDownList's Text is its selected value, so this keeps the current selection
                // or falls back to the first state.
                SetComboIndex(mStateDropDown, mStateDropDown.Text);
                InitInfo();
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        protected void mSearchButton_Click(object sender, ImageClickEventArgs e)
        {
            SetPressDownEvent();

            // With both boxes empty the click is ignored silently. Whitespace-only input passes
            // here and is rejected by ValidateSearchParameter instead.
            if (String.IsNullOrEmpty(mCityTextBox.Text) && String.IsNullOrEmpty(mCodeTextBox.Text))
                return;
            
            Search(mStateDropDown.Text, mCityTextBox.Text, mCodeTextBox.Text);
            // InitInfo ran in Page_Load, before this search bound its results.
            if (mDataDataList.Visible)
                mAdditionResourceControl.Visible = false;

            SetComboIndex(mStateDropDown, mStateDropDown.Text);
        }	
        
        #endregion

        #region Optional Interfaces

        public ModuleActionCollection ModuleActions
        {
            get
            {
                var actions = new ModuleActionCollection();
                // Adds one edit-level menu action that opens the UploadData control for loading
                // new data.
                actions.Add(GetNextActionID(), Localization.GetString("AddContent.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl("UploadData"), false, SecurityAccessLevel.Edit, true, false);
                return actions;
            }
        }

        #endregion
    }
}
