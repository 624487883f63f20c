using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Utilities;
using AlreRio.Modules.Glossary.Components;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;

namespace AlreRio.Modules.Glossary
{
	public class EditCategory : PortalModuleBase, IActionable
	{
        #region Controls

        protected GridView mCategoryGridView;
        protected LinkButton cmdInsert;
        protected DetailsView mCategoryDetailsView;
        protected Label lblError;
        protected ObjectDataSource mCategoryListObjectDataSource;
        protected ObjectDataSource mCategoryObjectDataSource;

        #endregion

        protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Attached in OnInit so it runs during this control's Load.
			Load += (s, e1) =>
			{
				try
				{
					Localization.LocalizeGridView(ref mCategoryGridView, LocalResourceFile);
                    Localization.LocalizeDetailsView(ref mCategoryDetailsView, LocalResourceFile);

					// Hidden only on the first request. On postbacks its visibility comes from
					// view state and the handlers below.
					if (!IsPostBack)
					{
						mCategoryDetailsView.Visible = false;
					}
				}
				catch (Exception exc)
				{
					Exceptions.ProcessModuleLoadException(this, exc);
				}
			};

            // Shows the details view for the row just selected in the grid.
            mCategoryGridView.SelectedIndexChanged += (s, e1) =>
			{ 
				// need to databind here for details to be populated
				mCategoryDetailsView.Visible = true;
				mCategoryDetailsView.DataBind();

			};

			cmdInsert.Click += (s, e1) =>
			{ 
                mCategoryDetailsView.Visible = true;
                // Switches to an empty insert form. Its visibility otherwise stays as the last
                // request left it.
                mCategoryDetailsView.ChangeMode(DetailsViewMode.Insert);
			};

			// Rebinding keeps the grid in step with each insert, update and delete.
			mCategoryDetailsView.ItemInserted += (s, e1) =>
			{
				// databind gridview
                mCategoryGridView.DataBind();
			};

			mCategoryDetailsView.ItemUpdated += (s, e1) =>
			{ 
				// databind gridview
                mCategoryGridView.DataBind();
			};

			mCategoryDetailsView.ItemDeleted += (s, e1) =>
			{ 
				// databind gridview
                mCategoryGridView.DataBind();
			};

			// Runs for every command the details view raises, so any of its buttons closes it.
			mCategoryDetailsView.ItemCommand += (s, e1) =>
			{					
				// hide detailsview
				mCategoryDetailsView.Visible = false;
			};

			mCategoryDetailsView.DataBinding += (s, e1) => 
			{
                // FindControl returns null when the current mode's template has no such validator,
                // so the message is only set when the validator is present.
                var requiredValidatorCategory = mCategoryDetailsView.FindControl("requiredValidatorCategory") as RequiredFieldValidator;
                if (requiredValidatorCategory != null)
                    requiredValidatorCategory.ErrorMessage = Localization.GetString("requiredValidatorCategory.ErrorMessage", LocalResourceFile);
			};
		}

	    #region Optional Interfaces

        /// <summary>
        /// gets the module actions info about the actions that appear in the drop-down menu dynamically
        /// </summary>
        public ModuleActionCollection ModuleActions
        {
            get
            {
                var collModuleActions = new ModuleActionCollection();
                // Globals.NavigateURL with no arguments returns to the current page, back to the
                // glossary view.
                collModuleActions.Add(GetNextActionID(),
                                      Localization.GetString("Content.Action", LocalResourceFile),
                                      ModuleActionType.AddContent, "", "view.gif",
                                      Globals.NavigateURL(), false, SecurityAccessLevel.Edit,
                                      true, false);                                                
                collModuleActions.Add(GetNextActionID(),
                                      Localization.GetString("AddContent.Action", LocalResourceFile),
                                      ModuleActionType.AddContent, "",
                                      "", EditUrl(), false,
                                      SecurityAccessLevel.Edit, true, false);
                return collModuleActions;
            }
        }
        #endregion

	}
}
