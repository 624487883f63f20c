using System;
using System.Web.UI;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Exceptions;
using TextEditor = DotNetNuke.UI.UserControls.TextEditor;

namespace AlreRio.Modules.FAQ
{
	/// <summary>
	/// The Settings Class provides a View/Edit interface to the Admin/Module/Settings.ascx
	/// that is used by authorized users to configure module parameters
	/// </summary>
	public class Settings : ModuleSettingsBase
	{
        #region Controls
	    protected UserControl lblHeaderTemplate;
        protected UserControl txtHeaderTemplate;
        protected UserControl lblFooterTemplate;
        protected UserControl txtFooterTemplate;

	    protected TextEditor txtHeader
        {
            // The cast throws if the markup declares this control as anything but a TextEditor.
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
                // Only on first load, so a postback keeps the administrator's unsaved edits
                // instead of reloading stored values.
                if ((!Page.IsPostBack))
                {
                    // A missing setting yields the default banner, but an empty saved header stays
                    // empty.
                    if (TabModuleSettings["headertemplate"] != null)
                        txtHeader.Text = TabModuleSettings["headertemplate"].ToString();
                    else
                        txtHeader.Text = "<div class='bgimage' style='background-image: url(../DesktopModules/AlreRio/FAQ/images/faq.jpg);'><h1 class='hdrtext2'>FAQ</h1></div>";

                    if (TabModuleSettings["footertemplate"] != null)
                        txtFooter.Text = TabModuleSettings["footertemplate"].ToString();
                    else
                        txtFooter.Text = "";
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

                var objModules = new ModuleController();

                // Settings are stored per tab module, so each page placement keeps its own
                // templates.
                objModules.UpdateTabModuleSetting(TabModuleId, "headertemplate", txtHeader.Text);
                objModules.UpdateTabModuleSetting(TabModuleId, "footertemplate", txtFooter.Text);

                //Refresh Cache
                ModuleController.SynchronizeModule(ModuleId);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }
	}
}
