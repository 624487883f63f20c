/*
 * Edits the header and footer templates kept as tab module settings under the keys
 * "headertemplate" and "footertemplate". LoadSettings copies the stored values into the two text
 * editors only on the first request. UpdateSettings writes the editor text back under the same
 * keys and then synchronizes the module. Errors in either method are passed to DotNetNuke's module
 * load exception handler.
 */
using System;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Framework;
using DotNetNuke.UI.UserControls;

namespace AlreRio.Modules.Glossary
{
	public class Settings : DotNetNuke.Entities.Modules.ModuleSettingsBase
	{
		protected System.Web.UI.UserControl lblHeaderTemplate;
		/// <summary>
		/// Typed as UserControl and read through txtHeader and txtFooter, which cast it to
		/// TextEditor, so a control of another type throws InvalidCastException on access.
		/// </summary>
		protected System.Web.UI.UserControl txtHeaderTemplate;
		protected System.Web.UI.UserControl lblFooterTemplate;
		protected System.Web.UI.UserControl txtFooterTemplate;

		protected DotNetNuke.UI.UserControls.TextEditor txtHeader
		{
			get { return (DotNetNuke.UI.UserControls.TextEditor)txtHeaderTemplate; }
			set { txtHeaderTemplate = value; }
		}

		protected DotNetNuke.UI.UserControls.TextEditor txtFooter
		{
			get { return (DotNetNuke.UI.UserControls.TextEditor)txtFooterTemplate; }
			set { txtFooterTemplate = value; }
		}

		
		#region Base Method Implementations

		public override void LoadSettings()
		{
			try
			{
				// Skipping postbacks keeps what the user just typed from being overwritten by the
				// stored values.
				if (Page.IsPostBack == false)
				{
					// When a key is missing, the editor keeps its default text, and ToString is
					// never called on null.
					if (TabModuleSettings["headertemplate"] != null)
						txtHeader.Text = TabModuleSettings["headertemplate"].ToString();

					if (TabModuleSettings["footertemplate"] != null)
						txtFooter.Text = TabModuleSettings["footertemplate"].ToString();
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

				objModules.UpdateTabModuleSetting(TabModuleId, "headertemplate", txtHeader.Text);
				objModules.UpdateTabModuleSetting(TabModuleId, "footertemplate", txtFooter.Text);

				// Runs only after both settings are written, so the module is synchronized with
				// the new templates.
				ModuleController.SynchronizeModule(ModuleId);
			}
			catch (Exception exc)
			{
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		#endregion
		
	}
}
