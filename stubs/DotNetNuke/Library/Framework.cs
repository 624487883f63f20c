// Stand-in of the DotNetNuke host program (DotNetNuke.Framework): provider configuration read
// from web.config, creation of the configured provider, and the ASP.NET AJAX helpers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Xml;

namespace DotNetNuke.Framework
{
    public class Reflection
    {
        /// <summary>
        /// Creates the class named by the namespace and the default provider of the type, e.g.
        /// "AlreRio.Modules.FAQ.Components" + "." + "SqlDataProvider".
        /// </summary>
        public static object CreateObject(string ObjectProviderType, string ObjectNamespace, string ObjectAssemblyName)
        {
            Providers.ProviderConfiguration configuration = Providers.ProviderConfiguration.GetProviderConfiguration(ObjectProviderType);
            // DotNetNuke caches the resolved type, but this stub looks it up again on every call.
            // It scans each loaded assembly when no assembly name is given or the name does not
            // resolve.
            string typeName = ObjectNamespace + "." + configuration.DefaultProvider;
            Type type = string.IsNullOrEmpty(ObjectAssemblyName) ? null : Type.GetType(typeName + ", " + ObjectAssemblyName);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (type != null)
                    break;
                type = assembly.GetType(typeName);
            }
            if (type == null)
                throw new TypeLoadException("Provider class not found: " + typeName);
            return Activator.CreateInstance(type);
        }
    }

    public class AJAX
    {
        /// <summary>
        /// True when the current page carries a ScriptManager.
        /// </summary>
        public static bool IsInstalled()
        {
            // DotNetNuke's check asks only whether the ASP.NET AJAX ScriptManager type can be
            // loaded. This one also needs a current page with a ScriptManager on it, so it is
            // false outside a request.
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
            return page != null && ScriptManager.GetCurrent(page) != null;
        }

        public static void RegisterPostBackControl(Control objControl)
        {
            ScriptManager manager = ScriptManager.GetCurrent(objControl.Page);
            if (manager != null)
                manager.RegisterPostBackControl(objControl);
        }
    }
}

namespace DotNetNuke.Framework.Providers
{
    public class Provider
    {
        private readonly NameValueCollection mAttributes = new NameValueCollection();

        public Provider(XmlAttributeCollection attributes)
        {
            foreach (XmlAttribute attribute in attributes)
                mAttributes.Add(attribute.Name, attribute.Value);
        }

        public string Name
        {
            get { return mAttributes["name"]; }
        }

        public NameValueCollection Attributes
        {
            get { return mAttributes; }
        }
    }

    /// <summary>
    /// One provider section of web.config, e.g. dotnetnuke/data with its defaultProvider and the
    /// providers under it.
    /// </summary>
    public class ProviderConfiguration
    {
        private readonly Hashtable mProviders = new Hashtable();
        private string mDefaultProvider;

        public static ProviderConfiguration GetProviderConfiguration(string strProvider)
        {
            return (ProviderConfiguration)ConfigurationManager.GetSection("dotnetnuke/" + strProvider);
        }

        public string DefaultProvider
        {
            get { return mDefaultProvider; }
        }

        public Hashtable Providers
        {
            get { return mProviders; }
        }

        internal void LoadValuesFromConfigurationXml(XmlNode node)
        {
            mDefaultProvider = node.Attributes["defaultProvider"].Value;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name != "providers")
                    continue;
                foreach (XmlNode provider in child.ChildNodes)
                {
                    if (provider.Name == "add")
                        mProviders[provider.Attributes["name"].Value] = new Provider(provider.Attributes);
                    else if (provider.Name == "remove")
                        mProviders.Remove(provider.Attributes["name"].Value);
                    else if (provider.Name == "clear")
                        mProviders.Clear();
                }
            }
        }
    }

    public class ProviderConfigurationHandler : IConfigurationSectionHandler
    {
        public virtual object Create(object parent, object context, XmlNode node)
        {
            ProviderConfiguration configuration = new ProviderConfiguration();
            configuration.LoadValuesFromConfigurationXml(node);
            return configuration;
        }
    }
}
