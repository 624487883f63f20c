// Stand-in of the DotNetNuke host program (its host part): the one portal's tabs and the module on
// each, the module controls read from each module's manifest (.dnn), and the modules' database
// scripts installed when the application starts. Plain code written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DotNetNuke.Data;
using DotNetNuke.Entities.Modules;

namespace DotNetNuke.HostSite
{
    /// <summary>
    /// One control of a module as its manifest names it: key (empty for View), source and type.
    /// </summary>
    public class HostModuleControl
    {
        public string Key { get; set; }
        public string Src { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// A tab of the portal with its one module, the module's controls and any error met while the
    /// module was read or installed.
    /// </summary>
    public class HostModule
    {
        private readonly Dictionary<string, HostModuleControl> mControls = new Dictionary<string, HostModuleControl>(StringComparer.OrdinalIgnoreCase);

        public int TabId { get; set; }
        public string TabName { get; set; }
        public string Folder { get; set; }
        public ModuleInfo Module { get; set; }
        public string Error { get; set; }
        public List<string> Scripts { get; set; }

        public Dictionary<string, HostModuleControl> Controls
        {
            get { return mControls; }
        }

        public HostModuleControl GetControl(string key)
        {
            HostModuleControl control;
            return mControls.TryGetValue(key ?? "", out control) ? control : null;
        }
    }

    public static class HostModules
    {
        private static readonly object sLock = new object();
        private static List<HostModule> sModules;

        /// <summary>
        /// The host's tabs: tab id, name and the module's folder (app-relative). Module and
        /// tab-module ids equal the tab id; tab 4 holds a second FAQ module.
        /// </summary>
        private static readonly string[][] sTabs =
        {
            new[] { "1", "FAQ", "~/DesktopModules/AlreRio/FAQ" },
            new[] { "2", "Glossary", "~/DesktopModules/AlreRio/Glossary" },
            new[] { "3", "City Tax Locator", "~/DesktopModules/AlreRio.CityTaxLocator" },
            new[] { "4", "FAQ 2", "~/DesktopModules/AlreRio/FAQ" }
        };

        /// <summary>
        /// The tabs with their modules; the first call reads the manifests and installs the
        /// modules' database scripts.
        /// </summary>
        public static List<HostModule> All
        {
            get
            {
                lock (sLock)
                {
                    if (sModules == null)
                    {
                        List<HostModule> modules = sTabs.Select(t => Read(int.Parse(t[0]), t[1], t[2])).ToList();
                        foreach (HostModule module in modules)
                        {
                            if (module.Scripts != null)
                                Install(module);
                        }
                        sModules = modules;
                    }
                    return sModules;
                }
            }
        }

        public static HostModule Find(int moduleId)
        {
            return All.FirstOrDefault(m => m.Module.ModuleID == moduleId);
        }

        public static HostModule FindByTab(int tabId)
        {
            return All.FirstOrDefault(m => m.TabId == tabId);
        }

        private static HostModule Read(int tabId, string tabName, string folder)
        {
            HostModule module = new HostModule { TabId = tabId, TabName = tabName, Folder = folder };
            module.Module = new ModuleInfo { PortalID = 0, TabID = tabId, ModuleID = tabId, TabModuleID = tabId, ModuleTitle = tabName, FriendlyName = tabName };
            lock (ModuleController.Modules)
                ModuleController.Modules.Add(module.Module);
            try
            {
                string path = HostingEnvironment.MapPath(folder);
                string manifest = Directory.Exists(path) ? Directory.GetFiles(path, "*.dnn").OrderBy(f => f).FirstOrDefault() : null;
                if (manifest == null)
                {
                    module.Error = "No module manifest (.dnn) in " + folder + ".";
                    return module;
                }
                ReadManifest(module, XDocument.Load(manifest));
                module.Scripts = Directory.GetFiles(path, "*.SqlDataProvider")
                    .Where(f => !Path.GetFileName(f).StartsWith("Uninstall", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.Ordinal).ToList();
            }
            catch (Exception exc)
            {
                module.Error = "The module's manifest could not be read: " + exc.Message;
            }
            return module;
        }

        /// <summary>
        /// DNN's plain manifest form: dotnetnuke/folders/folder/modules/module/controls/control,
        /// each control with key, src, type and title. A src without a folder is in the module's
        /// folder.
        /// </summary>
        private static void ReadManifest(HostModule module, XDocument manifest)
        {
            XElement definition = manifest.Descendants("module").FirstOrDefault();
            if (definition == null)
                throw new InvalidDataException("no module definition");
            string friendlyName = (string)definition.Element("friendlyname") ?? (string)manifest.Descendants("friendlyname").FirstOrDefault();
            if (!string.IsNullOrEmpty(friendlyName))
                module.Module.FriendlyName = friendlyName;
            foreach (XElement element in definition.Descendants("control"))
            {
                string src = ((string)element.Element("src") ?? "").Trim().Replace('\\', '/');
                if (src.StartsWith("DesktopModules/", StringComparison.OrdinalIgnoreCase))
                    src = "~/" + src;
                else if (!src.StartsWith("~/"))
                    src = module.Folder + "/" + src;
                HostModuleControl control = new HostModuleControl
                {
                    Key = ((string)element.Element("key") ?? "").Trim(),
                    Src = src,
                    Type = ((string)element.Element("type") ?? "").Trim(),
                    Title = ((string)element.Element("title") ?? "").Trim()
                };
                module.Controls[control.Key] = control;
            }
        }

        /// <summary>
        /// Runs the module's scripts in order, each once per database (ScriptInstaller keeps the
        /// record); an error stays with the module and shows in its place.
        /// </summary>
        private static void Install(HostModule module)
        {
            try
            {
                foreach (string script in module.Scripts)
                    ScriptInstaller.Install(module.Module.FriendlyName + "/" + Path.GetFileName(script), script);
            }
            catch (Exception exc)
            {
                module.Error = "The module's database script failed: " + exc.Message;
                Console.Error.WriteLine("Install of " + module.Folder + " failed: " + exc);
            }
        }
    }

    /// <summary>
    /// The host application (Global.asax): reads the modules and installs their scripts at start.
    /// </summary>
    public class HostApplication : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            HostModules.All.Count();
        }
    }
}
