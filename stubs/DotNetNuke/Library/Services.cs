// Stand-in of the DotNetNuke host program (DotNetNuke.Services): module errors shown in the
// module's place and logged, and strings read from a control's local .resx file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace DotNetNuke.Services.Exceptions
{
    public class Exceptions
    {
        public static void ProcessModuleLoadException(Control ctrl, Exception exc)
        {
            ProcessModuleLoadException(ctrl, exc, true);
        }

        /// <summary>
        /// Writes the error to the log (standard error) and shows its message where the control
        /// stands. The ThreadAbortException of Response.Redirect(url, true) is no error.
        /// </summary>
        public static void ProcessModuleLoadException(Control ctrl, Exception exc, bool DisplayErrorMessage)
        {
            if (exc is ThreadAbortException)
                return;
            Console.Error.WriteLine("Module error in " + ctrl.GetType().FullName + ": " + exc);
            if (DisplayErrorMessage)
                ctrl.Controls.Add(new LiteralControl("<div class=\"NormalRed ModuleError\">" + HttpUtility.HtmlEncode(exc.Message) + "</div>"));
        }
    }
}

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        private static readonly Dictionary<string, Dictionary<string, string>> mResources = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The value of a key in a .resx file (the file given with or without ".resx"); a key
        /// without a dot means key + ".Text". Null when the key is missing.
        /// </summary>
        public static string GetString(string name, string ResourceFileRoot)
        {
            if (name.IndexOf('.') < 0)
                name += ".Text";
            string value;
            return GetResources(ResourceFileRoot).TryGetValue(name, out value) ? value : null;
        }

        public static void LocalizeGridView(ref GridView gridView, string ResourceFile)
        {
            foreach (DataControlField column in gridView.Columns)
                LocalizeField(column, ResourceFile);
        }

        public static void LocalizeDetailsView(ref DetailsView detailsView, string ResourceFile)
        {
            foreach (DataControlField field in detailsView.Fields)
                LocalizeField(field, ResourceFile);
        }

        /// <summary>
        /// A column's header text is the key: its value under HeaderText + ".Header" replaces it.
        /// </summary>
        private static void LocalizeField(DataControlField field, string resourceFile)
        {
            if (string.IsNullOrEmpty(field.HeaderText))
                return;
            string value = GetString(field.HeaderText + ".Header", resourceFile);
            if (!string.IsNullOrEmpty(value))
                field.HeaderText = value;
        }

        /// <summary>
        /// A relative file ("./App_LocalResources/X.ascx.resx") lies in the folder of the module
        /// control the page shows (the first one in its control tree).
        /// </summary>
        private static string ResolveRelative(string path)
        {
            if (path.StartsWith("~") || path.StartsWith("/"))
                return path;
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
            Control module = page == null ? null : FindModule(page);
            return VirtualPathUtility.Combine(module == null ? "~/" : module.TemplateSourceDirectory + "/", path);
        }

        private static Control FindModule(Control control)
        {
            if (control is Entities.Modules.PortalModuleBase)
                return control;
            foreach (Control child in control.Controls)
            {
                Control module = FindModule(child);
                if (module != null)
                    return module;
            }
            return null;
        }

        private static Dictionary<string, string> GetResources(string resourceFile)
        {
            string path = resourceFile.EndsWith(".resx", StringComparison.OrdinalIgnoreCase) ? resourceFile : resourceFile + ".resx";
            if (HostingEnvironment.IsHosted)
                path = HostingEnvironment.MapPath(ResolveRelative(path));
            lock (mResources)
            {
                Dictionary<string, string> resources;
                if (!mResources.TryGetValue(path, out resources))
                {
                    resources = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (XElement data in XDocument.Load(path).Root.Elements("data"))
                            resources[(string)data.Attribute("name")] = (string)data.Element("value");
                    }
                    mResources[path] = resources;
                }
                return resources;
            }
        }
    }
}
