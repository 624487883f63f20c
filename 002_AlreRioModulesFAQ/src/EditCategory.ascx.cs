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
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

namespace AlreRio.Modules.FAQ
{
    /// <summary>
    /// EditCategory allows the module editor to manage FAQ categories
    /// </summary>
    public partial class EditCategory : PortalModuleBase, IActionable
    {
        protected GridView mCategoryGridView;
        protected LinkButton cmdInsert;
        protected DetailsView mCategoryDetailsView;
        protected ObjectDataSource mCategoryListObjectDataSource;
        protected ObjectDataSource mCategoryObjectDataSource;

        #region Base Method Implementations

        /// <summary>
        /// OnInit runs when the control is initialized
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Attached in OnInit, so localization runs on every load, postbacks included.
            this.Load += delegate(object sender, EventArgs e1)
            {
                try
                {
                    // Localize the GridView and the DetailsView
                    Localization.LocalizeGridView(ref mCategoryGridView, this.LocalResourceFile);
                    Localization.LocalizeDetailsView(ref mCategoryDetailsView, this.LocalResourceFile);
                    // On first display the details form stays hidden until a row is selected or
                    // insert is clicked.
                    if (!IsPostBack)
                        mCategoryDetailsView.Visible = false;
                }
                catch (Exception exc) //Module failed to load
                {
                    Exceptions.ProcessModuleLoadException(this, exc);
                }
            };

            mCategoryGridView.SelectedIndexChanged += delegate(object sender, EventArgs e1)
            {
                mCategoryDetailsView.Visible = true;
                // Rebinding makes the form show the row just selected.
                mCategoryDetailsView.DataBind();
            };

            cmdInsert.Click += delegate(object sender, EventArgs e1)
            {
                mCategoryDetailsView.Visible = true;
                // Switches the form to a blank insert form, whatever row was selected before.
                mCategoryDetailsView.ChangeMode(DetailsViewMode.Insert);
            };

            mCategoryDetailsView.ItemInserted += delegate(object sender, DetailsViewInsertedEventArgs e1)
            {
                // The grid is rebound after insert, update, delete and item creation, so it
                // reflects the current categories.
                if (mCategoryGridView != null) mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemUpdated += delegate(object sender, DetailsViewUpdatedEventArgs e1)
            {
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemDeleted += delegate(object sender, DetailsViewDeletedEventArgs e1)
            {
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemCreated += delegate(object sender, EventArgs e1)
            {
                mCategoryGridView.DataBind();
            };

            mCategoryDetailsView.ItemCommand += delegate(object sender, DetailsViewCommandEventArgs e1)
            {
                // Every command from the form hides it, Cancel and the save commands included.
                mCategoryDetailsView.Visible = false;
            };

            mCategoryDetailsView.DataBinding += delegate(object sender, EventArgs e1)
            {
                // The validator is found by ID inside the form. If it is absent, its message is
                // left unchanged.
                RequiredFieldValidator reqFVCat = mCategoryDetailsView.FindControl("requiredValidatorCategory") as RequiredFieldValidator;
                if(reqFVCat != null) reqFVCat.ErrorMessage = Localization.GetString("requiredValidatorCategory.ErrorMessage", this.LocalResourceFile);
            };
        }

        #endregion


        #region Optional Interfaces

        /// <summary>
        /// ModuleActions is used to add the module actions
        /// </summary>
        public ModuleActionCollection ModuleActions
        {
            get
            {
                ModuleActionCollection actions = new ModuleActionCollection();
                // Both actions are shown only to users with edit rights on the module.
                actions.Add(GetNextActionID(), Localization.GetString("Content.Action", LocalResourceFile), ModuleActionType.AddContent, "", "view.gif", DotNetNuke.Common.Globals.NavigateURL(), false, SecurityAccessLevel.Edit, true, false);
                actions.Add(GetNextActionID(), Localization.GetString("AddContent.Action", LocalResourceFile), ModuleActionType.AddContent, "", "", this.EditUrl(), false, SecurityAccessLevel.Edit, true, false);
                return actions;
            }
        }

        #endregion

    }
}
