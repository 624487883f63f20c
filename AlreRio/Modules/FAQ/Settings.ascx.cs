/*
 * Settings control that edits the header and footer templates stored as tab-module settings under
 * "headertemplate" and "footertemplate". LoadSettings shows the stored values, or the
 * FAQController defaults when none are stored, and UpdateSettings writes both back under the same
 * keys.
 */
using System;
using System.Web.UI.WebControls;

using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.UI.UserControls;

using AlreRio.Modules.FAQ.Components;

namespace AlreRio.Modules.FAQ
{
        public partial class Settings : ModuleSettingsBase
        {
            #region Web Form Designer Generated Code

            /// <summary>
            /// Exposes the designer's UserControl field as a TextEditor; the cast throws if the
            /// markup places another control type there.
            /// </summary>
            protected TextEditor txtHeader
            {
                get { return (TextEditor)txtHeaderTemplate; }
                set { txtHeaderTemplate = value; }
            }
            protected TextEditor txtFooter
            {
                get { return (TextEditor)txtFooterTemplate; }
                set { txtFooterTemplate = value; }
            }
            
       #endregion



        public override void LoadSettings()
        {
            try
            {
                // Runs only on the first request, so a postback does not overwrite text the user
                // has typed before UpdateSettings reads it.
                if (!Page.IsPostBack)
                {
                    //header
                    if (TabModuleSettings["headertemplate"] != null)
                    {
                        txtHeader.Text = TabModuleSettings["headertemplate"].ToString();
                    }
                    else
                    {
                        // No stored setting exists yet, so the controller's default template is
                        // shown, and saving will then store that default as the setting.
                        txtHeader.Text = FAQController.HeaderTemplate;
                    }

                    //footer
                    if (TabModuleSettings["footertemplate"] != null)
                    {
                        txtFooter.Text = TabModuleSettings["footertemplate"].ToString();
                    }
                    else
                    {
                        txtFooter.Text = FAQController.FooterTemplate;
                    }
                }
            }
            catch (Exception exc) //Module failed to load
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        public override void UpdateSettings()   
        {
            try
            {
                ModuleController objModules = new ModuleController();

                // Stored per tab-module, so each placement of the module on a page keeps its own
                // templates; the keys must match those read in LoadSettings.
                objModules.UpdateTabModuleSetting(TabModuleId, "headertemplate", txtHeader.Text);
                objModules.UpdateTabModuleSetting(TabModuleId, "footertemplate", txtFooter.Text);                    

                ModuleController.SynchronizeModule(ModuleId);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }
    }
}
