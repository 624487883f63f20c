/*
 * Code-behind for the category admin page: a grid lists the category definitions, and a details
 * view inserts, edits and deletes them, each control backed by its own ObjectDataSource. All
 * wiring happens in OnInit. The details view appears on grid selection or Insert, hides after any
 * command, and the grid rebinds after every change. Deletes through either data source are
 * cancelled while any FAQ still links to the definition.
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
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using System.Security.Principal;
using AlreRio.Modules.FAQ.Components;

namespace AlreRio.Modules.FAQ
{
    /// <summary>
    /// Implementing IActionable lets DotNetNuke build this module's action menu from ModuleActions.
    /// </summary>
    public class EditCategory : PortalModuleBase, IActionable
    {

        #region Protected Members

        protected GridView mCategoryGridView;
        protected LinkButton cmdInsert;
        protected DetailsView mCategoryDetailsView;
        /// <summary>
        /// The list source feeds the grid and the single-item source feeds the details view. Both
        /// get the same Deleting veto below.
        /// </summary>
        protected ObjectDataSource mCategoryListObjectDataSource;
        protected ObjectDataSource mCategoryObjectDataSource;

        #region Overrides's Event Methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            #region Events

            #region this's new events
           
            // Column and field headers are localized on every request. On the first request the
            // details view stays hidden until a row is selected or Insert is clicked. Errors go to
            // DotNetNuke's module-load exception handling.
            this.Load += delegate
            {
                try
                {
                    Localization.LocalizeGridView(ref mCategoryGridView, base.LocalResourceFile);
                    Localization.LocalizeDetailsView(ref mCategoryDetailsView, base.LocalResourceFile);

                    if (!IsPostBack)
                        mCategoryDetailsView.Visible = false;
                }
                catch (Exception ex)
                {
                    Exceptions.ProcessModuleLoadException(this, ex);
                }
            };

            #endregion this's new events
            
            #region mCategoryGridView's The raized event When mCategoryGridView is selected

            mCategoryGridView.SelectedIndexChanged += delegate
            {
                mCategoryDetailsView.Visible = true;
                // Rebinding makes the details view query its data source again for the newly
                // selected row.
                mCategoryDetailsView.DataBind();
            };

            #endregion mCategoryGridView's The raized event When mCategoryGridView is selected

            #region cmdInsert's event

            cmdInsert.Click += delegate
            {
                mCategoryDetailsView.Visible = true;
                // Insert mode shows empty fields, so the same view serves both adding and editing.
                mCategoryDetailsView.ChangeMode(DetailsViewMode.Insert);
            };

            #endregion cmdInsert's event

            #region mCategoryDetailsView's event

            mCategoryDetailsView.ItemInserted += delegate
            {
                // Rebinding the grid makes the list show the new, changed or removed definition.
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemUpdated += delegate
            {
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemDeleted += delegate
            {
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemCreated += delegate
            {
                // ItemCreated also fires in read-only and insert modes. Only edit mode with a
                // bound item needs the delete prompt.
                if (mCategoryDetailsView.CurrentMode == DetailsViewMode.Edit && mCategoryDetailsView.DataItem != null)
                {
                    FAQCategoryDefinitionInfo info = mCategoryDetailsView.DataItem as FAQCategoryDefinitionInfo;

                    FAQController ctl = new FAQController();
                    LinkButton btnDelete = mCategoryDetailsView.FindControl("cmdDelete") as LinkButton;

                    if (ctl.IsExsitingRefereceCategory(info))
                    {
                        // Confirming only lets the postback go ahead. The Deleting handler still
                        // cancels the delete while links exist.
                        btnDelete.OnClientClick = string.Format("return confirm('{0}');", Localization.GetString("RefereceCategoryPromptMessage.Text", LocalResourceFile));
                    }
                    else
                    {
                        // Clears a prompt set on an earlier render for a definition that had
                        // links.
                        btnDelete.OnClientClick = string.Empty;
                    }
                }
            };

            mCategoryDetailsView.ItemCommand += delegate
            {
                // Runs for every command the view raises, including Update, Insert, Delete and
                // Cancel, so the view closes after each one.
                mCategoryDetailsView.Visible = false;
            };

            mCategoryDetailsView.DataBinding += delegate
            { 
                // localization
                RequiredFieldValidator validator = mCategoryDetailsView.FindControl("requiredValidatorCategory") as RequiredFieldValidator;
                // The validator is only present in some modes, hence the null check.
                if (validator != null)
                    validator.ErrorMessage = Localization.GetString("requiredValidatorCategory.ErrorMessage", LocalResourceFile);
            };

            #endregion mCategoryDetailsView's event

            mCategoryListObjectDataSource.Deleting += new ObjectDataSourceMethodEventHandler(mCategoryListObjectDataSource_Deleting);
            // The details view's Delete link goes through the other data source: the same veto.
            mCategoryObjectDataSource.Deleting += new ObjectDataSourceMethodEventHandler(mCategoryListObjectDataSource_Deleting);

           #endregion

		 }

        #endregion Overrides's Event Methods

        #region Client Event Methods
        /// <summary>
        /// Runs before either data source calls its delete method. The first input parameter is
        /// taken as the definition to delete.
        /// </summary>
        void mCategoryListObjectDataSource_Deleting(object sender, ObjectDataSourceMethodEventArgs e)
        {
            FAQCategoryDefinitionInfo object_FAQCategoryDefinition = e.InputParameters[0] as FAQCategoryDefinitionInfo;
            FAQController ctl = new FAQController();

            // Setting Cancel stops the delete, so DeleteFAQCategoryDefinition never removes the
            // links.
            if (ctl.IsExsitingRefereceCategory(object_FAQCategoryDefinition))
            {
                // 先將要執行的動作取消
                e.Cancel = true;
            }
        }
        #endregion Client Event Methods        
        
        #endregion Protected Members
        
        #region Implements IActionable Interface
        public ModuleActionCollection ModuleActions
        {
            get
            {
                ModuleActionCollection Actions = new ModuleActionCollection();
                // Both actions require Edit access. The first returns to the module's view page,
                // and the second opens the module's default edit control.
                Actions.Add(GetNextActionID(), Localization.GetString("Content.Action", LocalResourceFile), ModuleActionType.AddContent, "", "view.gif", Globals.NavigateURL(), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
                Actions.Add(GetNextActionID(), Localization.GetString("AddContent.Action", LocalResourceFile), ModuleActionType.AddContent, "", "", EditUrl(), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);

                return Actions;
            }
        }
        #endregion
    }
}
