// Stand-in of the DotNetNuke host program (DotNetNuke.Common): URLs of the one-portal host site,
// object filling from data readers, null values and the connection string.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using System.Text;
using System.Web;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Common
{
    public class Globals
    {
        /// <summary>
        /// The tab of the current request; the host's first tab when the query names none.
        /// </summary>
        public static int CurrentTabId
        {
            get
            {
                int tabId;
                HttpContext context = HttpContext.Current;
                if (context != null && int.TryParse(context.Request.QueryString["tabid"], out tabId))
                    return tabId;
                return 1;
            }
        }

        public static string NavigateURL()
        {
            return NavigateURL(CurrentTabId);
        }

        public static string NavigateURL(int tabID)
        {
            return NavigateURL(tabID, "");
        }

        /// <summary>
        /// The host page's address for a tab, a control key and "Name=Value" parameters.
        /// </summary>
        public static string NavigateURL(int tabID, string controlKey, params string[] additionalParameters)
        {
            StringBuilder url = new StringBuilder(ApplicationPath + "Default.aspx?tabid=" + tabID);
            if (!string.IsNullOrEmpty(controlKey))
                url.Append("&ctl=" + HttpUtility.UrlEncode(controlKey));
            foreach (string parameter in additionalParameters)
            {
                if (string.IsNullOrEmpty(parameter))
                    continue;
                int split = parameter.IndexOf('=');
                url.Append("&" + (split < 0 ? HttpUtility.UrlEncode(parameter)
                    : HttpUtility.UrlEncode(parameter.Substring(0, split)) + "=" + HttpUtility.UrlEncode(parameter.Substring(split + 1))));
            }
            return url.ToString();
        }

        public static string ApplicationPath
        {
            get
            {
                string path = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                return path.EndsWith("/") ? path : path + "/";
            }
        }
    }
}

namespace DotNetNuke.Common.Utilities
{
    /// <summary>
    /// Fills objects from a reader: each writable property takes the column of the same name. The
    /// reader is closed afterwards, so the next call on the same connection can run.
    /// </summary>
    public class CBO
    {
        public static List<T> FillCollection<T>(IDataReader dr)
        {
            List<T> objects = new List<T>();
            try
            {
                while (dr.Read())
                    objects.Add(CreateObject<T>(dr));
            }
            finally
            {
                dr.Close();
            }
            return objects;
        }

        /// <summary>
        /// Null (the type's default) when the reader has no row.
        /// </summary>
        public static T FillObject<T>(IDataReader dr)
        {
            try
            {
                return dr.Read() ? CreateObject<T>(dr) : default(T);
            }
            finally
            {
                dr.Close();
            }
        }

        private static T CreateObject<T>(IDataReader dr)
        {
            T obj = Activator.CreateInstance<T>();
            for (int i = 0; i < dr.FieldCount; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(dr.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite || dr.IsDBNull(i))
                    continue;
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                object value = dr.GetValue(i);
                property.SetValue(obj, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type), null);
            }
            return obj;
        }
    }

    public class Null
    {
        public const int NullInteger = -1;

        /// <summary>
        /// Gives dbNull for null and for DotNetNuke's null sentinels (-1, DateTime.MinValue), the
        /// field itself otherwise.
        /// </summary>
        public static object GetNull(object Field, object DBNull)
        {
            if (Field == null || (Field is int && (int)Field == NullInteger) || (Field is long && (long)Field == NullInteger)
                || (Field is DateTime && (DateTime)Field == DateTime.MinValue))
                return DBNull;
            return Field;
        }
    }

    public class Config
    {
        /// <summary>
        /// The connection string the data provider's connectionStringName names (SiteSqlServer),
        /// from connectionStrings or else appSettings.
        /// </summary>
        public static string GetConnectionString()
        {
            ProviderConfiguration configuration = ProviderConfiguration.GetProviderConfiguration("data");
            string name = "SiteSqlServer";
            if (configuration != null && configuration.Providers[configuration.DefaultProvider] != null)
                name = ((Provider)configuration.Providers[configuration.DefaultProvider]).Attributes["connectionStringName"] ?? name;
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            return settings != null ? settings.ConnectionString : ConfigurationManager.AppSettings[name];
        }
    }
}
