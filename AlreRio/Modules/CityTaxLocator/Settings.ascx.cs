/*
 * Settings page for the module's header and footer templates. LoadSettings fills both editors from
 * the tab-module settings on the first request only. UpdateSettings writes them back under the
 * headertemplate and footertemplate keys that ViewCityTaxLocator reads, then synchronizes the
 * module so the new text is shown.
 */
using System;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Services.Exceptions;
using System.Data.SqlClient;
using DotNetNuke.Common;

namespace AlreRio.Modules.CityTaxLocator
{
    public partial class Settings : ModuleSettingsBase
    {
        #region Properties

        protected TextEditor txtHeader
        {
            // The designer declares a plain UserControl; the as cast yields null if the control
            // placed there is not a TextEditor.
            get { return txtHeaderTemplate as TextEditor; }
            set { txtHeaderTemplate = value; }
        }

        protected TextEditor txtFooter
        {
            get { return txtFooterTemplate as TextEditor; }
            set { txtFooterTemplate = value; }
        }

        #endregion

        #region Base Method Implementations

        public Settings()
        {
        }

        public override void LoadSettings()
        {
            try
            {
                // Skipping this on postback keeps the text the user typed until UpdateSettings
                // reads it.
                if (!Page.IsPostBack)
                {
                    RegisterPostBackUpdateButton();

                    if (TabModuleSettings["headertemplate"] != null)
                    {
                        txtHeader.Text = TabModuleSettings["headertemplate"].ToString();
                    }

                    if (TabModuleSettings["footertemplate"] != null)
                    {
                        txtFooter.Text = TabModuleSettings["footertemplate"].ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        public override void UpdateSettings()
        {
            try
            {
                var module = new ModuleController();

                module.UpdateTabModuleSetting(TabModuleId, "headertemplate", txtHeader.Text);
                module.UpdateTabModuleSetting(TabModuleId, "footertemplate", txtFooter.Text);

                ModuleController.SynchronizeModule(ModuleId);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        #endregion

        #region Optional Interfaces

        /// <summary>
        /// When AJAX is installed, the host page's cmdUpdate button is registered as a full
        /// postback control; if the host has no such button, nothing is registered.
        /// </summary>
        private void RegisterPostBackUpdateButton()
        {
            if (DotNetNuke.Framework.AJAX.IsInstalled())
            {
                System.Web.UI.Control cmdUpdate;
                cmdUpdate = Parent.TemplateControl.FindControl("cmdUpdate");
                if ((cmdUpdate != null))
                    DotNetNuke.Framework.AJAX.RegisterPostBackControl(cmdUpdate);
            }
        }

        #endregion

    }
}
