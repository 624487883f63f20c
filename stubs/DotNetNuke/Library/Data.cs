// Stand-in of the DotNetNuke host program (DotNetNuke.Data): installs a module's database script
// (DNN's .SqlDataProvider form) once per database, as DNN does when a module is installed.
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Data
{
    public class ScriptInstaller
    {
        /// <summary>
        /// Runs the script's batches (split on GO lines, with {databaseOwner} and
        /// {objectQualifier} from the data provider's settings) in one transaction, unless a
        /// script of this name has already run on the database; returns whether it ran.
        /// </summary>
        public static bool Install(string scriptName, string scriptFile)
        {
            ProviderConfiguration configuration = ProviderConfiguration.GetProviderConfiguration("data");
            Provider provider = (Provider)configuration.Providers[configuration.DefaultProvider];
            string owner = provider.Attributes["databaseOwner"] ?? "";
            if (owner != "" && !owner.EndsWith("."))
                owner += ".";
            string qualifier = provider.Attributes["objectQualifier"] ?? "";
            if (qualifier != "" && !qualifier.EndsWith("_"))
                qualifier += "_";
            string installed = owner + qualifier + "InstalledScripts";

            using (SqlConnection connection = new SqlConnection(Config.GetConnectionString()))
            {
                connection.Open();
                SqlCommand check = new SqlCommand("SELECT COUNT(*) FROM " + installed + " WHERE ScriptName = @ScriptName", connection);
                check.Parameters.AddWithValue("@ScriptName", scriptName);
                try
                {
                    if (Convert.ToInt32(check.ExecuteScalar()) > 0)
                        return false;
                }
                catch (SqlException)
                {
                    // The first script on a new database: the record of scripts is not there yet.
                    new SqlCommand("CREATE TABLE " + installed + " (ScriptName nvarchar(260) NOT NULL PRIMARY KEY)", connection).ExecuteNonQuery();
                }

                string script = File.ReadAllText(scriptFile).Replace("{databaseOwner}", owner).Replace("{objectQualifier}", qualifier);
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        if (batch.Trim().Length > 0)
                            new SqlCommand(batch, connection, transaction).ExecuteNonQuery();
                    }
                    SqlCommand record = new SqlCommand("INSERT INTO " + installed + " (ScriptName) VALUES (@ScriptName)", connection, transaction);
                    record.Parameters.AddWithValue("@ScriptName", scriptName);
                    record.ExecuteNonQuery();
                    transaction.Commit();
                }
                return true;
            }
        }
    }
}
