/*
 * Shows a paged list of FAQ entries for one module instance, with a category menu, a category
 * drop-down and a text search. On a first request the Filter and Category query values choose the
 * result set; after that, the menu, the search button and the paging links change it on postback.
 * Each path that changes results stores the full list through FAQList and then calls
 * mResultList_PageIndexChanging. That method fixes PageIndex in view state and binds only the page
 * that GetFAQList cuts out. Header and footer templates come from module settings and are rebuilt
 * on every load.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

using AlreRio.Modules.FAQ.Components;

namespace AlreRio.Modules.FAQ
{
    public partial class ViewFAQ : PortalModuleBase, IActionable
    {

        public int PageIndex {

            // With no stored value, such as on a first request, the first page is used.
            get { if (this.ViewState["PageIndex"] == null) return 0;
                  return Convert.ToInt32(this.ViewState["PageIndex"]);
            }
            set { this.ViewState["PageIndex"] = value; }
        }

        private int recordCount = 0;
        /// <summary>
        /// Page size, read from the Record.Count entry of the local resource file and parsed as an
        /// integer. Paging divides and multiplies by it, so it must be a positive whole number.
        /// </summary>
        private int RecordCount
        {
            get
            {
                // The parsed value is kept in the field for the rest of this request, so the
                // resource is read once.
                if (recordCount == 0)
                    recordCount = int.Parse(Localization.GetString("Record.Count", this.LocalResourceFile));
                return recordCount;
            }
        }

        private string headerTemplate;
        private string HeaderTemplate
        {
            get
            {
                // A module setting, when present, overrides the controller's default header
                // template; the result is kept for this request.
                if (headerTemplate == null)
                {
                    if (Settings["headertemplate"] != null) headerTemplate = (string)Settings["headertemplate"];
                    else headerTemplate = FAQController.HeaderTemplate;
                }
                return headerTemplate;
            }
        }
        private string footerTemplate;
        private string FooterTemplate
        {
            get 
            {
                // The footer defaults to empty when no setting is present.
                if (String.IsNullOrEmpty(footerTemplate))
                {
                    if (!String.IsNullOrEmpty((string)Settings["footertemplate"])) footerTemplate = (string)Settings["footertemplate"];
                    else footerTemplate = "";
                }
             
                return footerTemplate; 
            }
        }


        /// <summary>
        /// The result list lives in session under a key of its module, so it survives postbacks,
        /// while PageIndex lives in view state. A missing entry yields a fresh empty list, which is
        /// not stored.
        /// </summary>
        private List<FAQInfo> FAQList
        {
            get
            {
                if (Session["FAQList" + ModuleId] != null) return Session["FAQList" + ModuleId] as List<FAQInfo>;
                else return new List<FAQInfo>();
            }
            set
            {
                Session["FAQList" + ModuleId] = value;
            }
        }

        private void PopulateCategoryCombo()
        {
            // Clearing first keeps a repeated call from adding the items twice.
            mCategoryDropDownList.Items.Clear();
            // The value "0" means all categories, matching the categoryID == 0 branch in
            // PopulateFAQByFilter.
            mCategoryDropDownList.Items.Add(new ListItem(Localization.GetString("AllCategory.Text", this.LocalResourceFile), "0"));

            FAQController controller = new FAQController();

            foreach (FAQCategoryDefinitionInfo definition in controller.GetAllFAQCategoryDefinitions())
            {
                mCategoryDropDownList.Items.Add(new ListItem(definition.CategoryName, definition.CategoryDefinitionID.ToString()));
            }
        }

        private void PopulateCategoryMenu()
        {
            FAQController controller = new FAQController();
            mCategoryList.DataSource = controller.GetAllFAQCategoryDefinitions();
            mCategoryList.DataBind();
        }

        private void PopulateFAQByCat(long categoryID)
        {
            // Keeps the drop-down in step with the category chosen from the menu or the query
            // string.
            SetIndex(mCategoryDropDownList, categoryID);

            FAQController controller = new FAQController();
            FAQList = controller.SearchFAQByCatetory(categoryID, this.ModuleId);
            // A new result set always starts at the first page.
            mResultList_PageIndexChanging(0);
        }

        /// <summary>
        /// Selects the item whose value equals the id's text; when none matches, index 0 (all
        /// categories) is selected.
        /// </summary>
        private void SetIndex(DropDownList dropDownList, long value)
        {
            int selectIndex = 0;

            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                if (dropDownList.Items[i].Value == value.ToString())
                {
                    selectIndex = i;
                    break;
                }
            }

            dropDownList.SelectedIndex = selectIndex;
        }
 
        private void PopulateFAQByFilter(string filter, long categoryID)
        {
            // Echoes the filter and category back into the search controls so that a later search
            // starts from them.
            mFilterTextBox.Text = filter;
            SetIndex(mCategoryDropDownList, categoryID);

            FAQController controller = new FAQController();

            List<FAQInfo> tmpFAQList = new List<FAQInfo>();

            if (categoryID == 0)
            {
                // Category 0 searches the whole module; any other id restricts the search to that
                // category. Both get the trimmed filter.
                tmpFAQList.AddRange(controller.SearchFAQ(filter.Trim(), this.ModuleId));
            }
            else
            {
                tmpFAQList.AddRange(controller.SearchFAQByFilter(filter.Trim(), categoryID, this.ModuleId));
            }

            FAQList = tmpFAQList;
            mResultList_PageIndexChanging(0);
        }


        protected void mResultList_PageIndexChanging(int newPageIndex)
        {
            List<FAQInfo> tmpFAQList = FAQList;
            mPreLink.Visible = true;
            mNextLink.Visible = true;
            PageIndex = newPageIndex;

            // Negative requests, such as Prev on the first page, fall back to page 0.
            if (newPageIndex <= 0)
            {
                PageIndex = 0;
            }

            // Past the end, it moves to the last page. Example: 10 per page, 25 items, request 3
            // gives 30 > 25, so PageIndex = 25 / 10 = 2.
            if ((newPageIndex * RecordCount) > tmpFAQList.Count)
            {
                PageIndex = (tmpFAQList.Count / RecordCount);
            }

            if (PageIndex == 0) mPreLink.Visible = false;
            // Next is hidden when no full page follows. With 25 items and 10 per page, page 1
            // gives 10 >= 15, which is false, so it shows; page 2 gives 20 >= 15, so it hides. An
            // empty list hides both links.
            if (PageIndex * RecordCount >= tmpFAQList.Count - RecordCount) mNextLink.Visible = false;

            mResultList.DataSource = GetFAQList();
            mResultList.DataBind();
        }

        private List<FAQInfo> GetFAQList()
        {
            List<FAQInfo> tmpFAQList = new List<FAQInfo>();
            List<FAQInfo> fAQList = FAQList;

            // Takes the slice from PageIndex*RecordCount up to, but not including, the next page
            // start, stopping at the list end. Page 2 of 25 items with 10 per page yields items 20
            // to 24.
            int startRecordNumber = PageIndex * RecordCount;
            int endRecordNumber = ((PageIndex+1) * RecordCount);

            for (int i = startRecordNumber; i < endRecordNumber; i++)
            {
                if (i < fAQList.Count) tmpFAQList.Add(fAQList[i]);
            }

            return tmpFAQList;
        }

        private void PopulateTemplate()
        {
            // headertemplate
            Label lblHeaderTemplate = new Label();
            // Label does not encode its text, so markup in the template renders as HTML.
            lblHeaderTemplate.Text = HeaderTemplate;
            // Controls added in code are not kept across postbacks, which is why Page_Load calls
            // this on every request. Clearing first prevents duplicates.
            mHeaderSettingPlaceHolder.Controls.Clear();
            mHeaderSettingPlaceHolder.Controls.Add(lblHeaderTemplate);

            Label lblFooterTemplate = new Label();
            lblFooterTemplate.Text = FooterTemplate;
            mFooterSettingPlaceHolder.Controls.Clear();
            mFooterSettingPlaceHolder.Controls.Add(lblFooterTemplate);
        }

        public string GetNavCategoryURL(string category)
        {
            List<string> parameters = new List<string> { "Category=" + category };
            // Page_Load reads this Category parameter on a first request and shows that category.
            return Globals.NavigateURL(this.TabId, "", parameters.ToArray());
        }

        public bool DisplayAudit()
        {
            bool displayAudit = false;

            // Only the exact value "Y" turns the audit display on; a missing setting leaves it
            // off.
            if ((string)Settings["auditinfo"] == "Y")
            {
                displayAudit = true;
            }

            return displayAudit;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                PopulateTemplate();

                // Postbacks skip this because the list stays in session and the event handlers
                // rebind the results.
                if (!Page.IsPostBack)
                {
                    PopulateCategoryMenu();
                    PopulateCategoryCombo();

                    // Filter counts only together with Category; a Filter alone falls through to
                    // the unfiltered list of all categories. A non-numeric Category makes
                    // long.Parse throw, which is handled below.
                    if (Request.Params["Filter"] != null && Request.Params["Category"] != null) PopulateFAQByFilter(Request.Params["Filter"], long.Parse(Request.Params["Category"]));
                    else if (Request.Params["Category"] != null) PopulateFAQByCat(long.Parse(Request.Params["Category"]));
                    else PopulateFAQByFilter("", 0);
                }
            }
            catch (Exception exc) //Module failed to load
            {
                Exceptions.ProcessModuleLoadException(this, exc, true);
            }
        }       

        protected void mlnkFAQCategory_Click(object sender, EventArgs e)
        {
            // Clears the search box and goes back to all categories.
            PopulateFAQByFilter("", 0);
        }

        protected void mCategoryList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName.Equals("click"))
            {
                // The menu's command argument holds the category definition id.
                PopulateFAQByCat(long.Parse(e.CommandArgument.ToString()));
            }
        }

        protected void mSearchButton_Click(object sender, EventArgs e)
        {
            // The drop-down's selected value is "0" for all categories, or a category id.
            PopulateFAQByFilter(mFilterTextBox.Text, long.Parse(mCategoryDropDownList.SelectedValue));
        }

        protected void mPreLink_Click(object sender, EventArgs e)
        {
            // Out-of-range indexes are clamped by mResultList_PageIndexChanging.
            mResultList_PageIndexChanging(PageIndex - 1);
        }

        protected void mNextLink_Click(object sender, EventArgs e)
        {
            mResultList_PageIndexChanging(PageIndex + 1);
        }

        #region Optional Interfaces

        public ModuleActionCollection ModuleActions
        {
            get
            {
                ModuleActionCollection Actions = new ModuleActionCollection();
                // Both actions need edit rights. The first opens the default edit control, and the
                // second opens the EditCategory control.
                Actions.Add(GetNextActionID(),
                    Localization.GetString("AddContent.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "",
                    EditUrl(), false, SecurityAccessLevel.Edit, true, false);
                Actions.Add(GetNextActionID(),
                    Localization.GetString("ContentOptions.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "",
                    EditUrl("EditCategory"), false, SecurityAccessLevel.Edit, true, false);
                return Actions;
            }
        }

        #endregion

        #region "Private Functions"

        private string GetListURL()
        {
            var modules = new DotNetNuke.Entities.Modules.ModuleController();
            // Finds the portal's module with the Lists definition and links to the tab that holds
            // it.
            return Globals.NavigateURL(modules.GetModuleByDefinition(this.PortalId, "Lists").TabID);
        }

        #endregion
    }
}
