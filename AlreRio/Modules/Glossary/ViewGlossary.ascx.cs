/*
 * Renders the public glossary: header and footer text, an A–Z letter bar, a category menu, a
 * search box with a category drop-down, and a repeater of matching terms. Page_Load rebuilds the
 * letter bar and templates on every request. On first load it also fills the category controls and
 * picks the initial results from the Letter, Filter and Category query values. Each result path
 * binds mResultList to a GlossaryController query scoped to this module's ID. Letter links, the
 * category menu, the search button and the glossary link each rerun one of the populate methods on
 * postback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Security;

using AlreRio.Modules.Glossary.Components;

namespace AlreRio.Modules.Glossary
{
    public partial class ViewGlossary : PortalModuleBase, IActionable
    {
        string headerTemplate;
        string footerTemplate;

        private string HeaderTemplate
        {
            get
            {
                // Only null triggers a lookup, so once read the header stays cached even when it
                // came back empty. A non-empty module setting takes precedence over the localized
                // default.
                if (headerTemplate == null)
                {
                    if (!string.IsNullOrEmpty((string)Settings["headertemplate"]))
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
                // The footer uses an emptiness test instead, so an empty result is looked up again
                // on each access.
                if (string.IsNullOrEmpty(footerTemplate))
                {
                    if (!string.IsNullOrEmpty((string)Settings["footertemplate"]))
                        footerTemplate = (string)Settings["footertemplate"];
                    else
                        footerTemplate = Localization.GetString("FooterTemplate.Text", this.LocalResourceFile);
                }
                return footerTemplate;
            }
        }

        private void PopulateTemplate()
        {

            Label lblHeaderTemplate = new Label();
            lblHeaderTemplate.Text = HeaderTemplate;
            // Clearing the placeholders before adding keeps a second call within one request from
            // stacking duplicate labels.
            mHeaderSettingPlaceHolder.Controls.Clear();
            mHeaderSettingPlaceHolder.Controls.Add(lblHeaderTemplate);

            Label lblFooterTemplate = new Label();
            lblFooterTemplate.Text = FooterTemplate;
            mFooterSettingPlaceHolder.Controls.Clear();
            mFooterSettingPlaceHolder.Controls.Add(lblFooterTemplate);
        }

        private void PopulateCategoryCombo()
        {
            GlossaryController _GlossaryController = new GlossaryController();
            List<GlossaryCategoryDefinitionInfo> _GlossaryCategoryDefinitionInfos = _GlossaryController.ListGlossaryCategoryDefinition();

            // The 'All' entry goes first with value 0. SetIndex falls back to index 0, which is
            // this entry, and PopulateGlossaryByFilter reads 0 as no category limit.
            mCategoryDropDownList.Items.Add(new ListItem(Localization.GetString("AllCategory.Text", this.LocalResourceFile), "0"));

            foreach (GlossaryCategoryDefinitionInfo _Info in _GlossaryCategoryDefinitionInfos)
            {
                mCategoryDropDownList.Items.Add(new ListItem(_Info.CategoryName, _Info.GlossaryCategoryDefinitionID.ToString()));
            }
        }

        private void PopulateCategoryMenu()
        {
            GlossaryController _GlossaryController = new GlossaryController();
            // The menu is bound straight to the controller's category list. Its clicks reach
            // mCategoryList_ItemCommand, which expects a numeric category ID as the argument.
            mCategoryList.DataSource = _GlossaryController.ListGlossaryCategoryDefinition();
            mCategoryList.DataBind();
        }

        private void PopulateGlossaryByLetter(String letter)
        {
            GlossaryController _GlossaryController = new GlossaryController();

            // The literal 'All' is sent to the controller as '%'. Any other value, such as a
            // letter from the bar or from the Letter query value, is passed unchanged.
            if (letter == "All")
                mResultList.DataSource = _GlossaryController.ListGlossaryByLetter(ModuleId, "%");
            else
                mResultList.DataSource = _GlossaryController.ListGlossaryByLetter(ModuleId, letter);
            mResultList.DataBind();
        }

        private void PopulateGlossaryByCat(long categoryid)
        {
            // Selecting the browsed category in the drop-down means a later search defaults to
            // that same category.
            SetIndex(mCategoryDropDownList, categoryid);
            GlossaryController _GlossaryController = new GlossaryController();
            mResultList.DataSource = _GlossaryController.ListGlossaryByCategory(ModuleId, categoryid);
            mResultList.DataBind();
        }

        private void PopulateLetters()
        {
            mNavLetter.Controls.Clear();
            // The bar is rebuilt on every request, postbacks included, because dynamically added
            // LinkButtons must exist again before their Command events can fire. Each letter is
            // followed by a separator label, 26 pairs in all.
            for (Char c = 'A'; c <= 'Z'; c++)
            {
                LinkButton lb = new LinkButton();
                lb.Text = c.ToString();
                lb.CommandArgument = c.ToString();
                // All letters share one handler, and the clicked letter travels in
                // CommandArgument.
                lb.Command += new CommandEventHandler(letterLinkButton_Command);
                mNavLetter.Controls.Add(lb);

                Label lbl = new Label();
                lbl.Text = " | ";
                mNavLetter.Controls.Add(lbl);
            }
        }

        private void SetIndex(DropDownList dropDownList, long value)
        {
            // Starting at 0 means an unmatched value selects the first item. For example, value 7
            // against item values '0', '3', '7' gives index 2, while value 9 gives index 0, the
            // 'All' entry.
            int _index = 0;
            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                // The comparison is textual, so item values must be the plain ToString form of the
                // ID, as PopulateCategoryCombo writes them.
                if (dropDownList.Items[i].Value == value.ToString())
                {
                    _index = i;
                    break;
                }
            }
            dropDownList.SelectedIndex = _index;
        }

        private void PopulateGlossaryByFilter(String filter, long categoryDefinitionId)
        {
            // The untrimmed filter is echoed back into the search box, while the queries below
            // receive the trimmed text.
            mFilterTextBox.Text = filter;
            SetIndex(mCategoryDropDownList, categoryDefinitionId);

            GlossaryController _GlossaryController = new GlossaryController();
            List<GlossaryInfo> _GlossaryInfos = new List<GlossaryInfo>();

            // Category 0, the 'All' entry, selects the filter-only query; any other ID narrows the
            // results to that category.
            if (categoryDefinitionId == 0)
            {
                _GlossaryInfos.AddRange(_GlossaryController.ListGlossaryByFilter(ModuleId, filter.Trim()));
            }
            else
            {
                _GlossaryInfos.AddRange(_GlossaryController.ListGlossaryByFilterAndCategory(ModuleId, filter.Trim(), categoryDefinitionId));
            }

            mResultList.DataSource = _GlossaryInfos;
            mResultList.DataBind();
        }

        public string GetNavCategoryURL(string category)
        {
            List<string> _ParamList = new List<string>();
            _ParamList.Add("Category=" + category);

            // Returns a link to this same tab whose only extra parameter is Category set to the
            // given value.
            return Globals.NavigateURL(TabId, "", _ParamList.ToArray());
        }

        public bool DisplayAudit()
        {
            bool blnDisplayAudit = false;

            // Returns true only when the auditinfo setting is exactly 'Y'; a missing setting or
            // any other value yields false.
            if ((string)Settings["auditinfo"] == "Y")
            {
                blnDisplayAudit = true;
            }

            return blnDisplayAudit;
        }

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // These two calls sit outside the IsPostBack test so the letter links and
                // templates exist on every request.
                PopulateLetters();
                PopulateTemplate();

                if (!Page.IsPostBack)
                {
                    PopulateCategoryMenu();
                    PopulateCategoryCombo();

                    // Query values are tried in order. Letter wins; Filter is used only together
                    // with Category; and with neither Letter nor Category the list opens at 'A'. A
                    // request with Category alone binds no results here. A non-numeric Category
                    // makes long.Parse throw, and the catch below handles it.
                    if (Request.Params["Letter"] != null)
                        PopulateGlossaryByLetter(Request.Params["Letter"]);
                    else if (Request.Params["Filter"] != null && Request.Params["Category"] != null)
                        PopulateGlossaryByFilter(Request.Params["Filter"], long.Parse(Request.Params["Category"]));
                    else if (Request.Params["Category"] == null)
                        PopulateGlossaryByLetter("A");
                }
            }
            catch (Exception exc) //Module failed to load
            {
                Exceptions.ProcessModuleLoadException(this, exc, true);
            }
        }

        protected void mlnkGlossary_Click(object sender, EventArgs e)
        {
            // This searches all categories whatever the drop-down shows, and SetIndex then moves
            // the drop-down back to 'All'.
            PopulateGlossaryByFilter(mFilterTextBox.Text, 0);
        }

        protected void mSearchButton_Click(object sender, EventArgs e)
        {
            // The drop-down's value is the category, so 0 from the 'All' entry means no category
            // limit.
            PopulateGlossaryByFilter(mFilterTextBox.Text, Convert.ToInt64(mCategoryDropDownList.SelectedValue));
        }

        protected void mCategoryList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Other command names from the category repeater are ignored. The argument must be a
            // numeric category ID for long.Parse to succeed.
            if (e.CommandName.Equals("click"))
            {

                PopulateGlossaryByCat(long.Parse(e.CommandArgument.ToString()));
            }
        }

        void letterLinkButton_Command(object sender, CommandEventArgs e)
        {
            PopulateGlossaryByLetter(e.CommandArgument.ToString());
        }

        #endregion

        #region Optional Interfaces

        public ModuleActionCollection ModuleActions
        {
            get
            {
                ModuleActionCollection Actions = new ModuleActionCollection();
                // Both actions need edit access. The first opens the default edit control, and the
                // second opens the control registered under the key 'EditCategory'.
                Actions.Add(GetNextActionID(), Localization.GetString("AddContent.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl(), false,
                                SecurityAccessLevel.Edit, true, false);
                Actions.Add(GetNextActionID(), Localization.GetString("ContentOptions.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl("EditCategory"), false,
                                SecurityAccessLevel.Edit, true, false);
                return Actions;
            }
        }

        private string GetListURL()
        {
            ModuleController _ModuleController = new ModuleController();
            // Finds the module with the definition name 'Lists' in this portal and returns a link
            // to the tab it sits on.
            return Globals.NavigateURL(_ModuleController.GetModuleByDefinition(this.PortalId, "Lists").TabID);
        }
        #endregion
    }
}
