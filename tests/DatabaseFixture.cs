using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DotNetNuke.Data;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// Starts the SQL Server replacement on a free port with a fresh database, points the
    /// SiteSqlServer settings at it and installs the three modules' scripts, as the host does.
    /// </summary>
    public class DatabaseFixture : IDisposable
    {
        private readonly Process mServer;

        public DatabaseFixture()
        {
            string root = RepositoryRoot();
            string server = Directory.GetFiles(Path.Combine(root, "stubs/SqlServer/bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            string database = Path.Combine(Path.GetTempPath(), "alrerio-tests-" + Guid.NewGuid().ToString("N") + ".db");
            mServer = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" --port 0 --database \"" + database + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line = mServer.StandardOutput.ReadLine() ?? "";
            Match listening = Regex.Match(line, @"^LISTENING (\d+)");
            Assert.True(listening.Success, "SQL Server replacement did not start: " + line);

            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            XDocument config = XDocument.Load(configFile);
            foreach (XAttribute value in config.Descendants().Attributes().Where(a => a.Value.StartsWith("Server=127.0.0.1,")))
                value.Value = Regex.Replace(value.Value, @"127\.0\.0\.1,\d+", "127.0.0.1," + listening.Groups[1].Value);
            config.Save(configFile);
            ConfigurationManager.RefreshSection("connectionStrings");
            ConfigurationManager.RefreshSection("appSettings");

            ScriptInstaller.Install("FAQ", Path.Combine(root, "004_AlreRioModulesFAQ/src/01.00.00.SqlDataProvider"));
            ScriptInstaller.Install("Glossary", Path.Combine(root, "005_AlreRioModulesGlossary/src/01.00.00.SqlDataProvider"));
            ScriptInstaller.Install("CityTaxLocator", Path.Combine(root, "003_AlreRioModulesCityTaxLocator/src/01.00.00.SqlDataProvider"));
        }

        public static string RepositoryRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "AlreRio.sln")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            return folder;
        }

        public void Dispose()
        {
            if (!mServer.HasExited)
                mServer.Kill();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
