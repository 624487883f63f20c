/*
 * Code-behind for the control that adds, edits and deletes one FAQ entry. On the first request
 * Page_Load fills the category check boxes from all category definitions. When the query string
 * carries FAQID, it stores that ID in ViewState and copies the stored FAQ into the form. The ID
 * then survives postbacks, and 0 means a new entry. Saving validates the form, copies it onto an
 * FAQInfo through SaveFAQ, and lets FAQController create or update it by that ID; deleting reloads
 * the entry by the same ID. Each successful action redirects back to the page's default view.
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
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common.Utilities;

using AlreRio.Modules.FAQ.Components;

namespace AlreRio.Modules.FAQ
{
    public partial class EditFAQ : PortalModuleBase, IActionable
    {
        #region Private Methods

        /// <summary>
        /// Clears the list first so repeated calls do not duplicate items; each item's value is the
        /// definition ID as text, which PopulateFAQ matches and SaveFAQ parses.
        /// </summary>
        private void PopulateCategories()
        {
            mCategoryCheckBoxs.Items.Clear();

            FAQController controller = new FAQController();
            foreach (FAQCategoryDefinitionInfo category in controller.GetAllFAQCategoryDefinitions())
            {
                mCategoryCheckBoxs.Items.Add(new ListItem(category.CategoryName, category.CategoryDefinitionID.ToString()));
            }            
        }

        /// <summary>
        /// Kept in ViewState because the page object is rebuilt on each postback; a missing entry
        /// reads as 0, which the page treats as a new FAQ.
        /// </summary>
        private long FAQID
        {
            get
            {
                if (ViewState["FAQID"] != null)
                    return Convert.ToInt64(ViewState["FAQID"]);
                else
                    return 0;
            }
            set
            {
                ViewState["FAQID"] = value;
            }
        }     

        #endregion

        #region Event Handlers

        protected void Page_Load(Object sender, System.EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    // Must run before PopulateFAQ, which can only tick check boxes that already
                    // exist.
                    PopulateCategories();
                    if (Request.Params["FAQID"] != null)
                    {
                        // A non-numeric FAQID throws here and is handled by the catch below.
                        FAQID = Convert.ToInt64(Request.Params["FAQID"]);
                        FAQController controller = new FAQController();
                        FAQInfo objFAQ = controller.GetFAQ(FAQID, ModuleId);
                        PopulateFAQ(objFAQ);
                    }                     
                }
                // Evaluated on every request, so delete stays hidden for a new entry and shown for
                // an existing one across postbacks too.
                cmdDelete.Visible = !(FAQID == 0);
            }
            catch (Exception exc) //Module failed to load
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        private void PopulateFAQ(FAQInfo objFAQ)
        {
            
            // Ticks each check box whose value equals a linked definition ID; a category with no
            // matching box is ignored.
            if (objFAQ.Categories != null)
            {
                foreach (FAQCategoryDefinitionInfo category in objFAQ.Categories)
                {
                    foreach (ListItem li in mCategoryCheckBoxs.Items)
                    {
                        if (li.Value == category.CategoryDefinitionID.ToString())
                        {
                            li.Selected = true;
                            break;
                        }
                    }
                }
            }
    
            // The boxes show the rich-text fields, and SaveFAQ writes the same text back into both
            // the rich-text and plain fields.
            mAnswerTextBox.Text = objFAQ.AnswerRichText;
            mQuestionTextBox.Text = objFAQ.QuestionRichText;
           
        }

        protected void cmdCancel_Click(System.Object sender, System.EventArgs e)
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

        /// <summary>
        /// Hides all three messages first, then stops at the first failing check in the order
        /// question, answer, category, so only one message shows; e.g. an empty question with no
        /// category ticked shows only the question message.
        /// </summary>
        private bool ValidateData()
        {
            mQuestionValidator.Visible = false;
            mAnswerValidator.Visible = false;
            mCategoryValidator.Visible = false;

            if (string.IsNullOrEmpty(mQuestionTextBox.Text))
            {
                mQuestionValidator.Visible = true;
                return false;
            }
            else if (string.IsNullOrEmpty(mAnswerTextBox.Text))
            {
                mAnswerValidator.Visible = true;
                return false;
            }
            else
            {
                bool isCategorySelected = false;
                foreach (ListItem li in mCategoryCheckBoxs.Items)
                {
                    if (li.Selected)
                    {
                        isCategorySelected = true;
                        break;
                    }
                }
                if (!isCategorySelected)
                    mCategoryValidator.Visible = true;

                return isCategorySelected;
            }
        }

        protected void cmdUpdate_Click(Object sender, EventArgs e)
        {
            
            // Validation runs before anything is loaded or saved, so an invalid form stays on the
            // page with its message shown.
            if (!ValidateData())
            {
                return;
            }
            

            try
            {
                //get or create the item
                FAQController controller = new FAQController();
                FAQInfo objFAQ = new FAQInfo();

                // An existing entry is loaded first so that fields SaveFAQ does not set keep the
                // values GetFAQ returned.
                if (FAQID > 0)
                    objFAQ = controller.GetFAQ(FAQID, ModuleId);         

                //save the FAQ
                SaveFAQ(objFAQ);

                // SaveFAQ has copied the ViewState ID into the object, so this choice follows the
                // page's FAQID, e.g. 0 for a new entry leads to CreateFAQ and 12 to UpdateFAQ.
                if (objFAQ.FAQID > 0)
                {
                    controller.UpdateFAQ(objFAQ);                    
                }
                else
                    controller.CreateFAQ(objFAQ);

                Response.Redirect(Globals.NavigateURL(TabId), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        private void SaveFAQ(FAQInfo objFAQ)
        {
            // Replaces the FAQ's category list with only the ticked boxes, rebuilding each
            // definition from the item's text and parsed value.
            List<FAQCategoryDefinitionInfo> categoryDefinitions = new List<FAQCategoryDefinitionInfo>();
            foreach (ListItem li in mCategoryCheckBoxs.Items)
            {
                if (li.Selected)
                    categoryDefinitions.Add(new FAQCategoryDefinitionInfo() { CategoryDefinitionID = long.Parse(li.Value), CategoryName = li.Text});
            }
            objFAQ.Categories = categoryDefinitions;

            objFAQ.ModuleID = ModuleId;
            objFAQ.Answer = mAnswerTextBox.Text;
            // The same text goes into both the plain and the rich-text field.
            objFAQ.AnswerRichText = mAnswerTextBox.Text;
            objFAQ.Question = mQuestionTextBox.Text;
            objFAQ.QuestionRichText = mQuestionTextBox.Text;
            
            // Set last so the ID matches the page's ViewState value, which cmdUpdate_Click then
            // uses to choose create or update.
            objFAQ.FAQID = FAQID;
        }

        protected void cmdDelete_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                FAQController controller = new FAQController();
                // Reloads the entry by the ViewState ID and module before handing it to the
                // controller for deletion.
                FAQInfo objFAQ = controller.GetFAQ(FAQID, ModuleId);
                controller.DeleteFAQ(objFAQ);
                Response.Redirect(Globals.NavigateURL(TabId), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }
        #endregion

        #region Optional Interfaces

        public ModuleActionCollection ModuleActions
        {
            get
            {
                // Both actions need edit rights: the first links to the module's normal page view
                // and the second to the control registered under the "EditCategory" key, with
                // titles taken from this control's resource file.
                ModuleActionCollection Actions = new ModuleActionCollection();
                Actions.Add(GetNextActionID(), Localization.GetString("Content.Action", LocalResourceFile), ModuleActionType.AddContent, "", "view.gif", Globals.NavigateURL(), false, SecurityAccessLevel.Edit, true, false);
                Actions.Add(GetNextActionID(), Localization.GetString("ContentOptions.Action", LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl("EditCategory"), false, SecurityAccessLevel.Edit, true, false);
                return Actions;
            }
        }

        #endregion


    }
}
