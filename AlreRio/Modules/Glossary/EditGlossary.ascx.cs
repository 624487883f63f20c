/*
 * Edits one glossary term: its text, its definition and the categories it belongs to, with create,
 * update and delete. The term's ID comes from the GlossaryID query value on first load and is kept
 * in view state across postbacks, and 0 means a new entry. Every path that reads a stored term
 * first checks that it belongs to this module instance and redirects to the module page if not. On
 * save, the form is validated, copied into a GlossaryInfo by SaveGlossary, then updated or created
 * depending on the ID.
 */
using System;
using System.Collections.Generic;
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

using AlreRio.Modules.Glossary.Components;

namespace AlreRio.Modules.Glossary
{
    public partial class EditGlossary : PortalModuleBase
    {
        private void PopulateCategories()
        {
            // Clearing first keeps repeated calls from duplicating items. Each item's value holds
            // the category ID as text, which SaveGlossary parses back to a long.
            mCategoryCheckBoxs.Items.Clear();
            GlossaryController _GlossaryController = new GlossaryController();
            List<GlossaryCategoryDefinitionInfo> _GlossaryCategoryDefinitionInfos = _GlossaryController.ListGlossaryCategoryDefinition();
            foreach (GlossaryCategoryDefinitionInfo _Info in _GlossaryCategoryDefinitionInfos)
            {
                mCategoryCheckBoxs.Items.Add(new ListItem(_Info.CategoryName, _Info.GlossaryCategoryDefinitionID.ToString()));
            }
        }

        private long GlossaryID
        {
            get
            {
                // View state survives postbacks but not a fresh GET, so the ID must be set again
                // from the query string on first load. An absent entry reads as 0, the marker for
                // a new term.
                if (ViewState["GlossaryID"] != null)
                    return Convert.ToInt64(ViewState["GlossaryID"]);
                else
                    return 0;
            }
            set { ViewState["GlossaryID"] = value; }
        }

        /// <summary>
        /// A term whose ModuleID differs from this module instance is foreign, and so is a missing
        /// (null) term.
        /// </summary>
        private bool IsForeignGlossary(GlossaryInfo objGlossary)
        {
            // Page_Load, cmdUpdate_Click and cmdDelete_Click all pass through this check before
            // showing, saving or deleting a stored term.
            return objGlossary == null || objGlossary.ModuleID != ModuleId;
        }

        private void PopulateGlossary(GlossaryInfo objGlossary)
        {
            // The checkbox list must already be filled by PopulateCategories, since this only
            // ticks existing items. A null Categories list ticks nothing.
            if (objGlossary.Categories != null)
            {
                foreach (GlossaryCategoryDefinitionInfo _Info in objGlossary.Categories)
                {
                    foreach (ListItem _ListItem in mCategoryCheckBoxs.Items)
                    {
                        // Matching is by display name rather than ID, and it stops at the first
                        // item with that name, so if two categories share a name only the first
                        // one is ticked.
                        if (_ListItem.Text == _Info.CategoryName)
                        {
                            _ListItem.Selected = true;
                            break;
                        }
                    }
                }
            }
            mTermTextBox.Text = objGlossary.Term;
            mDefinitionTextBox.Text = objGlossary.Definition;
        }
        private bool ValidateData()
        {
            // All three messages are hidden first so a message from an earlier failed submit does
            // not linger once the user fixes that field.
            mTermValidator.Visible = false;
            mDefinitionValidator.Visible = false;
            mCategoryValidator.Visible = false;

            // Checks run in the order term, definition, categories, and only the first failing one
            // is shown. IsNullOrEmpty lets a whitespace-only term or definition pass.
            if (string.IsNullOrEmpty(mTermTextBox.Text))
            {
                mTermValidator.Visible = true;
                return false;
            }
            else if (string.IsNullOrEmpty(mDefinitionTextBox.Text))
            {
                mDefinitionValidator.Visible = true;
                return false;
            }
            else
            {
                bool _IsCategorySelected = false;
                foreach (ListItem _ListItem in mCategoryCheckBoxs.Items)
                {
                    if (_ListItem.Selected)
                    {
                        _IsCategorySelected = true;
                        break;
                    }
                }
                if (!_IsCategorySelected)
                    mCategoryValidator.Visible = true;
                // At least one ticked category is required; with none ticked the category message
                // appears and false is returned.
                return _IsCategorySelected;
            }
        }

        private void SaveGlossary(GlossaryInfo objGlossary)
        {
            // Only ticked items go into the list, so unticking a box drops that category from the
            // saved term. long.Parse reverses the ToString used in PopulateCategories.
            List<GlossaryCategoryDefinitionInfo> lstCategories = new List<GlossaryCategoryDefinitionInfo>();
            foreach (ListItem _ListItem in mCategoryCheckBoxs.Items)
            {
                if (_ListItem.Selected)
                    lstCategories.Add(new GlossaryCategoryDefinitionInfo { GlossaryCategoryDefinitionID = long.Parse(_ListItem.Value), CategoryName = _ListItem.Text });
            }

            // This only fills the object from the form and view state; storing it is left to
            // cmdUpdate_Click, which chooses update or create from the GlossaryID written here.
            objGlossary.GlossaryID = GlossaryID;
            objGlossary.Categories = lstCategories;
            objGlossary.ModuleID = ModuleId;
            objGlossary.Term = mTermTextBox.Text;
            objGlossary.Definition = mDefinitionTextBox.Text;

        }
        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Page.IsPostBack == false)
                {
                    PopulateCategories();

                    // Without a GlossaryID parameter the form stays blank and GlossaryID reads 0,
                    // so a later save creates a new term.
                    if (Request.Params["GlossaryID"] != null)
                    {
                        // Convert.ToInt64 throws on a non-numeric value, and that exception is
                        // handled by the catch below.
                        GlossaryID = Convert.ToInt64(Request.Params["GlossaryID"]);

                        GlossaryController _GlossaryController = new GlossaryController();
                        GlossaryInfo _GlossaryInfo = _GlossaryController.GetGlossary(GlossaryID);

                        // A missing term, or one owned by another module, is never put into the
                        // form; the user is sent to the module's page instead.
                        if (IsForeignGlossary(_GlossaryInfo))
                        {
                            GlossaryID = 0;
                            Response.Redirect(Globals.NavigateURL(TabId), true);
                            return;
                        }

                        // This must follow PopulateCategories because it ticks checkboxes that the
                        // list has to hold already.
                        PopulateGlossary(_GlossaryInfo);
                    }
                }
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

        protected void cmdUpdate_Click(object sender, EventArgs e)
        {
            // Validation runs before anything is read from the store, so an incomplete form
            // returns with its message shown and nothing saved.
            if (!ValidateData())
                return;

            try
            {
                GlossaryController _GlossaryController = new GlossaryController();
                GlossaryInfo _GlossaryInfo = new GlossaryInfo();
                // For an existing term the stored record is fetched again on this postback and its
                // ownership is checked again, because the ID now comes from view state. Fields
                // that SaveGlossary does not set keep their stored values.
                if (GlossaryID > 0)
                {
                    _GlossaryInfo = _GlossaryController.GetGlossary(GlossaryID);
                    if (IsForeignGlossary(_GlossaryInfo))
                    {
                        Response.Redirect(Globals.NavigateURL(TabId), true);
                        return;
                    }
                }

                SaveGlossary(_GlossaryInfo);

                // Example: a new entry carries GlossaryID 0 in view state, so SaveGlossary writes
                // 0 and CreateGlossary runs. Editing term 15 writes 15, so UpdateGlossary runs.
                if (_GlossaryInfo.GlossaryID > 0)
                    _GlossaryController.UpdateGlossary(_GlossaryInfo);
                else
                    _GlossaryController.CreateGlossary(_GlossaryInfo);

                // Unlike the other redirects this one passes no tab ID, so it goes to the current
                // page's default URL.
                Response.Redirect(Globals.NavigateURL());
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        protected void cmdDelete_Click(object sender, EventArgs e)
        {
            try
            {
                GlossaryController _GlossaryController = new GlossaryController();
                GlossaryInfo _GlossaryInfo = _GlossaryController.GetGlossary(GlossaryID);
                // Deletion happens only for a term owned by this module. If no term is found for
                // the ID, or another module owns it, nothing is deleted, but the redirect still
                // follows.
                if (!IsForeignGlossary(_GlossaryInfo))
                    _GlossaryController.DeleteGlossary(_GlossaryInfo);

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
