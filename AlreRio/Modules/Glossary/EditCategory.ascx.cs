/*
 * Provides an admin page that lists glossary categories in a grid and inserts, edits or deletes
 * one at a time in a details view. OnInit wires every handler as an anonymous delegate after the
 * base initialization. Selecting a grid row or pressing the insert button shows the details view.
 * Any command raised by the details view hides it again. Each insert, update or delete rebinds the
 * grid so the list reflects the change.
 */
using System;
using System.Data;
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
    public partial class EditCategory : PortalModuleBase, IActionable
    {
        #region event handlers
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Load += delegate(Object s, EventArgs e1)
            {
                try
                {
                    // Localization runs on every request, postbacks included, so grid headers and
                    // details labels stay translated after each round trip. The controls are
                    // passed by ref because the localizer's signature takes them that way.
                    Localization.LocalizeGridView(ref mCategoryGridView, LocalResourceFile);
                    Localization.LocalizeDetailsView(ref mCategoryDetailsView, LocalResourceFile);

                    // Only the first GET hides the details view; on postbacks its visibility is
                    // left to view state and the handlers below.
                    if (!IsPostBack)
                        mCategoryDetailsView.Visible = false;
                }
                catch (Exception exc) //Module failed to load
                {
                    Exceptions.ProcessModuleLoadException(this, exc);
                }
            };
            mCategoryGridView.SelectedIndexChanged += delegate(Object s, EventArgs e1)
            {
                // need to databind here for details to be populated
                mCategoryDetailsView.Visible = true;
                mCategoryDetailsView.DataBind();
            };
            cmdInsert.Click += delegate(Object s, EventArgs e1)
            {
                mCategoryDetailsView.Visible = true;
                // Insert mode presents an empty form, and the new category appears in the grid
                // only once ItemInserted rebinds it.
                mCategoryDetailsView.ChangeMode(DetailsViewMode.Insert);
            };
            mCategoryDetailsView.ItemInserted += delegate(Object s, DetailsViewInsertedEventArgs e1)
            {
                // Rebinding makes the grid requery its data, so an added, edited or removed
                // category shows at once without a reload.
                mCategoryGridView.DataBind();
            };
            mCategoryDetailsView.ItemUpdated += delegate(Object s, DetailsViewUpdatedEventArgs e1)
            {
                mCategoryGridView.DataBind();
            };
            mCategoryDetailsView.ItemDeleted += delegate(Object s, DetailsViewDeletedEventArgs e1)
            {
                mCategoryGridView.DataBind();
            };
            mCategoryDetailsView.ItemCommand += delegate(Object s, DetailsViewCommandEventArgs e1)
            {
                // This fires for every command the details view raises, whatever its name, so
                // after insert, update, delete or cancel the form collapses until a row is
                // selected or insert is pressed again.
                mCategoryDetailsView.Visible = false;
            };
            mCategoryDetailsView.DataBinding += delegate(Object s, EventArgs e1)
            {
                // The validator sits inside the details view's template, so it is found by ID at
                // bind time. When the current mode's template has no such control the lookup gives
                // null and no message is set.
                RequiredFieldValidator v = mCategoryDetailsView.FindControl("requiredValidatorCategory") as RequiredFieldValidator;
                if (v != null)
                    v.ErrorMessage = Localization.GetString("requiredValidatorCategory.ErrorMessage", LocalResourceFile);
            };
        }
        #endregion

        #region Optional Interfaces

        public ModuleActionCollection ModuleActions
        {

            get
            {
                ModuleActionCollection Actions = new ModuleActionCollection();
                // Both actions need edit access. The first leads back to the module's page through
                // NavigateURL, and the second opens the default edit control through EditUrl().
                Actions.Add(GetNextActionID(), Localization.GetString("Content.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "view.gif", Globals.NavigateURL(), false,
                                SecurityAccessLevel.Edit, true, false);
                Actions.Add(GetNextActionID(), Localization.GetString("AddContent.Action", this.LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl(), false,
                                SecurityAccessLevel.Edit, true, false);
                return Actions;
            }
        }

        #endregion
    }
}
