using System.Data.SqlClient;
using DotNetNuke.Common.Utilities;

namespace AlreRio.Modules.Glossary.Components
{
    /// <summary>
    /// The provider configured under the "data" type: a SQL Server connection on the portal's
    /// connection string, created here and opened by the controller around each call.
    /// </summary>
    public class SqlDataProvider : DataProvider
    {
        public SqlDataProvider()
        {
            DataConnection = new SqlConnection(Config.GetConnectionString());
        }
    }
}
