// Stand-in of the DotNetNuke host program (DotNetNuke.Entities.Modules, Security): the base of a
// module's controls, the module settings the host keeps while it runs, and module actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules.Actions;

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel
    {
        ControlPanel = -3,
        SkinObject = -2,
        Anonymous = -1,
        View = 0,
        Edit = 1,
        Admin = 2,
        Host = 3
    }
}

namespace DotNetNuke.Entities.Modules
{
    /// <summary>
    /// One module placed on one tab of the host's one portal.
    /// </summary>
    public class ModuleInfo
    {
        public int PortalID { get; set; }
        public int TabID { get; set; }
        public int ModuleID { get; set; }
        public int TabModuleID { get; set; }
        public string ModuleTitle { get; set; }
        public string FriendlyName { get; set; }
    }

    public interface IActionable
    {
        ModuleActionCollection ModuleActions { get; }
    }

    /// <summary>
    /// Keeps the modules the host shows and their settings in memory while the host runs.
    /// </summary>
    public class ModuleController
    {
        private static readonly List<ModuleInfo> mModules = new List<ModuleInfo>();
        private static readonly Dictionary<int, Hashtable> mModuleSettings = new Dictionary<int, Hashtable>();
        private static readonly Dictionary<int, Hashtable> mTabModuleSettings = new Dictionary<int, Hashtable>();

        public static List<ModuleInfo> Modules
        {
            get { return mModules; }
        }

        public ModuleInfo GetModuleByDefinition(int PortalId, string FriendlyName)
        {
            lock (mModules)
                return mModules.Find(delegate(ModuleInfo m) { return m.PortalID == PortalId && m.FriendlyName == FriendlyName; });
        }

        public Hashtable GetModuleSettings(int ModuleId)
        {
            return GetSettings(mModuleSettings, ModuleId);
        }

        public Hashtable GetTabModuleSettings(int TabModuleId)
        {
            return GetSettings(mTabModuleSettings, TabModuleId);
        }

        public void UpdateTabModuleSetting(int TabModuleId, string SettingName, string SettingValue)
        {
            // Saves the value only in this static in-memory table, so it is lost when the host
            // stops; DotNetNuke writes tab-module settings to the database.
            lock (mTabModuleSettings)
                GetSettings(mTabModuleSettings, TabModuleId)[SettingName] = SettingValue;
        }

        /// <summary>
        /// The host caches no module output, so there is nothing to refresh: every request reads
        /// the settings anew.
        /// </summary>
        public static void SynchronizeModule(int moduleID)
        {
        }

        private static Hashtable GetSettings(Dictionary<int, Hashtable> store, int id)
        {
            lock (store)
            {
                Hashtable settings;
                if (!store.TryGetValue(id, out settings))
                    store[id] = settings = new Hashtable();
                return settings;
            }
        }
    }

    /// <summary>
    /// Base of a module's controls; the host sets ModuleConfiguration before the control loads.
    /// The visitor is the portal's editor, so the module is always editable.
    /// </summary>
    public class PortalModuleBase : UserControl
    {
        private ModuleInfo mModuleConfiguration = new ModuleInfo();
        private string mLocalResourceFile;
        private int mNextActionId = -1;

        public ModuleInfo ModuleConfiguration
        {
            get { return mModuleConfiguration; }
            set { mModuleConfiguration = value; }
        }

        public int ModuleId
        {
            get { return mModuleConfiguration.ModuleID; }
        }

        public int TabId
        {
            get { return mModuleConfiguration.TabID; }
        }

        public int TabModuleId
        {
            get { return mModuleConfiguration.TabModuleID; }
        }

        public int PortalId
        {
            get { return mModuleConfiguration.PortalID; }
        }

        public bool IsEditable
        {
            // Always true in this stub, whoever the visitor is; in DotNetNuke, IsEditable depends
            // on whether the current user has edit rights on the module.
            get { return true; }
        }

        /// <summary>
        /// The control's folder + "App_LocalResources/" + the control's file name, e.g.
        /// "~/DesktopModules/AlreRio/FAQ/App_LocalResources/ViewFAQ.ascx".
        /// </summary>
        public string LocalResourceFile
        {
            get
            {
                if (mLocalResourceFile == null)
                    mLocalResourceFile = TemplateSourceDirectory + "/App_LocalResources/" + Path.GetFileName(AppRelativeVirtualPath);
                return mLocalResourceFile;
            }
            set { mLocalResourceFile = value; }
        }

        /// <summary>
        /// The module's settings and this placement's tab-module settings together; the latter
        /// win for the same name.
        /// </summary>
        public Hashtable Settings
        {
            get
            {
                ModuleController controller = new ModuleController();
                Hashtable settings = new Hashtable(controller.GetModuleSettings(ModuleId));
                foreach (DictionaryEntry entry in controller.GetTabModuleSettings(TabModuleId))
                    settings[entry.Key] = entry.Value;
                return settings;
            }
        }

        public int GetNextActionID()
        {
            mNextActionId += 1;
            return mNextActionId;
        }

        public string EditUrl()
        {
            return EditUrl("", "", "Edit");
        }

        public string EditUrl(string ControlKey)
        {
            return EditUrl("", "", ControlKey);
        }

        public string EditUrl(string KeyName, string KeyValue)
        {
            return EditUrl(KeyName, KeyValue, "Edit");
        }

        public string EditUrl(string KeyName, string KeyValue, string ControlKey)
        {
            string key = string.IsNullOrEmpty(ControlKey) ? "Edit" : ControlKey;
            string parameter = string.IsNullOrEmpty(KeyName) ? "" : KeyName + "=" + KeyValue;
            return Globals.NavigateURL(TabId, key, "mid=" + ModuleId, parameter);
        }
    }

    /// <summary>
    /// Base of a module's Settings control; the host calls LoadSettings when it loads and
    /// UpdateSettings when the editor saves.
    /// </summary>
    public class ModuleSettingsBase : PortalModuleBase
    {
        public Hashtable TabModuleSettings
        {
            get { return new ModuleController().GetTabModuleSettings(TabModuleId); }
        }

        public virtual void LoadSettings()
        {
        }

        public virtual void UpdateSettings()
        {
        }
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleActionType
    {
        public const string AddContent = "AddContent.Action";
    }

    public class ModuleAction
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Icon { get; set; }
        public string Url { get; set; }
        public bool UseActionEvent { get; set; }
        public Security.SecurityAccessLevel Secure { get; set; }
        public bool Visible { get; set; }
        public bool NewWindow { get; set; }
    }

    public class ModuleActionCollection : List<ModuleAction>
    {
        public ModuleAction Add(int ID, string Title, string CmdName, string CmdArg, string Icon, string Url, bool UseActionEvent, Security.SecurityAccessLevel Secure, bool Visible, bool NewWindow)
        {
            ModuleAction action = new ModuleAction
            {
                ID = ID, Title = Title, CommandName = CmdName, CommandArgument = CmdArg, Icon = Icon, Url = Url,
                UseActionEvent = UseActionEvent, Secure = Secure, Visible = Visible, NewWindow = NewWindow
            };
            Add(action);
            return action;
        }
    }

    public class ActionEventArgs : EventArgs
    {
        private readonly ModuleAction mAction;
        private readonly ModuleInfo mModuleConfiguration;

        public ActionEventArgs(ModuleAction Action, ModuleInfo ModuleConfiguration)
        {
            mAction = Action;
            mModuleConfiguration = ModuleConfiguration;
        }

        public ModuleAction Action
        {
            get { return mAction; }
        }

        public ModuleInfo ModuleConfiguration
        {
            get { return mModuleConfiguration; }
        }
    }

    public delegate void ActionEventHandler(object sender, ActionEventArgs e);
}
