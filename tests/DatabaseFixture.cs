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
        private static readonly object mLock = new object();
        private static Process mServer;
        private static string mDatabase;

        public DatabaseFixture()
        {
            Start();
            string root = RepositoryRoot();
            ScriptInstaller.Install("FAQ", Path.Combine(root, "AlreRio/Modules/FAQ/01.00.00.SqlDataProvider"));
            ScriptInstaller.Install("Glossary", Path.Combine(root, "AlreRio/Modules/Glossary/01.00.00.SqlDataProvider"));
            ScriptInstaller.Install("CityTaxLocator", Path.Combine(root, "AlreRio/Modules/CityTaxLocator/01.00.00.SqlDataProvider"));
        }

        /// <summary>
        /// Starts the server on a free port and writes the port into the SiteSqlServer settings,
        /// once. Mono's ConfigurationManager keeps a section once anything in the process (even a
        /// TcpListener) has read the configuration, so the site tests call this first too.
        /// </summary>
        public static void Start()
        {
            lock (mLock)
            {
                if (mServer != null)
                    return;
                string server = Directory.GetFiles(Path.Combine(RepositoryRoot(), "stubs/SqlServer/bin"), "SqlServer.dll", SearchOption.AllDirectories)
                    .OrderByDescending(File.GetLastWriteTimeUtc).First();
                mDatabase = Path.Combine(Path.GetTempPath(), "alrerio-tests-" + Guid.NewGuid().ToString("N") + ".db");
                mServer = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" --port 0 --database \"" + mDatabase + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                });
                AppDomain.CurrentDomain.DomainUnload += delegate { Stop(); };
                Match listening = Regex.Match(mServer.StandardOutput.ReadLine() ?? "", @"^LISTENING (\d+)");
                Assert.True(listening.Success, "SQL Server replacement did not start");

                string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                XDocument config = XDocument.Load(configFile);
                foreach (XAttribute value in config.Descendants().Attributes().Where(a => a.Value.StartsWith("Server=127.0.0.1,")))
                    value.Value = Regex.Replace(value.Value, @"127\.0\.0\.1,\d+", "127.0.0.1," + listening.Groups[1].Value);
                config.Save(configFile);
                ConfigurationManager.RefreshSection("connectionStrings");
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        private static void Stop()
        {
            lock (mLock)
            {
                if (mServer == null || mServer.HasExited)
                    return;
                mServer.Kill();
                mServer.WaitForExit();
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(mDatabase), Path.GetFileName(mDatabase) + "*"))
                    File.Delete(file);
            }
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
            Stop();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
