// Stand-in for SQL Server: listens for System.Data.SqlClient on 127.0.0.1 and runs the work on SQLite.
// Entry point: reads the port and database file, then serves each client connection on its own thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStub
{
    static class Program
    {
        static bool sLog;
        static readonly object sLogLock = new object();

        static int Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("SQLSERVER_PORT");
            string database = Environment.GetEnvironmentVariable("SQLSERVER_DATABASE");
            sLog = Environment.GetEnvironmentVariable("SQLSERVER_LOG") == "1";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = args[++i];
                }
                else if (args[i] == "--database" && i + 1 < args.Length)
                {
                    database = args[++i];
                }
                else if (args[i] == "--log")
                {
                    sLog = true;
                }
                else
                {
                    database = null;
                    break;
                }
            }
            int portNumber;
            if (string.IsNullOrEmpty(database) || !int.TryParse(port ?? "1433", out portNumber))
            {
                Console.Error.WriteLine("usage: SqlServer --port N --database FILE [--log]  (or SQLSERVER_PORT, SQLSERVER_DATABASE, SQLSERVER_LOG=1)");
                return 2;
            }

            // Binds only the loopback address, whereas SQL Server listens on all of the machine's
            // addresses by default, so only local clients can connect.
            var listener = new TcpListener(IPAddress.Loopback, portNumber);
            listener.Start();
            Console.Out.WriteLine("LISTENING " + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var session = new TdsSession(client, database);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        internal static bool Logging
        {
            get { return sLog; }
        }

        internal static void Log(string text)
        {
            if (sLog)
            {
                lock (sLogLock)
                {
                    Console.Error.WriteLine(text);
                }
            }
        }
    }
}
