/*
 * Implements city tax data access on SQL Server by calling stored procedures through SqlHelper.
 * The constructor reads the default provider of the "data" provider configuration for the
 * connection string, object qualifier and database owner. Each method turns a short procedure name
 * into a full one with GetFullyQualifiedName. Create, update and delete calls use the inherited
 * DataTransaction, which must hold a SqlTransaction for the cast to succeed. Searches and the
 * count run on the inherited DataConnection and return data readers or a scalar.
 */
namespace AlreRio.Modules.CityTaxLocator.Components
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Data.SqlClient;
    using Microsoft.ApplicationBlocks.Data;
    using DotNetNuke;
    using DotNetNuke.Framework;
    using DotNetNuke.Framework.Providers;
    /// <summary>
    /// This class implements the CityTax data provider in MSSQL Server database
    /// </summary>
    public class SqlDataProvider : DataProvider
    {
        #region "Private Members"
        private const string ProviderType = "data";
        private const string ModuleQualifier = "AlreRio_";
        /// <summary>
        /// Field initializers run before the constructor body, so the constructor can already read
        /// the default provider from this.
        /// </summary>
        private ProviderConfiguration _providerConfiguration = ProviderConfiguration.GetProviderConfiguration(ProviderType);

        private string mConnectionString;
        private string mProviderPath;
        private string mObjectQualifier;
        private string mDatabaseOwner;
        #endregion

        #region "Constructors"
        public SqlDataProvider()
        {
            // Takes the provider entry named by DefaultProvider; its attributes supply every
            // setting below.
            Provider objProvider = ((Provider)(_providerConfiguration.Providers[_providerConfiguration.DefaultProvider]));
            // A connectionStringName attribute is used only if appSettings holds a non-empty value
            // under that key. Otherwise the connectionString attribute is used, even when a name
            // was given.
            if ((!string.IsNullOrEmpty(objProvider.Attributes["connectionStringName"])) && (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]])))
            {
                mConnectionString = System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]];
            }
            else
            {
                mConnectionString = objProvider.Attributes["connectionString"];
            }
            // Read once here; the ProviderPath property only exposes it.
            mProviderPath = objProvider.Attributes["providerPath"];
            mObjectQualifier = objProvider.Attributes["objectQualifier"];
            // Qualifier and owner get their separators appended here so GetFullyQualifiedName can
            // concatenate them directly, e.g. owner "dbo" and qualifier "dnn" give
            // "dbo.dnn_AlreRio_CreateCityTax".
            if ((!string.IsNullOrEmpty(mObjectQualifier)) && (mObjectQualifier.EndsWith("_") == false))
            {
                mObjectQualifier = mObjectQualifier + "_";
            }
            mDatabaseOwner = objProvider.Attributes["databaseOwner"];
            if ((!string.IsNullOrEmpty(mDatabaseOwner)) && (mDatabaseOwner.EndsWith(".") == false))
            {
                mDatabaseOwner = mDatabaseOwner + ".";
            }

            // The connection is created here but not opened.
            DataConnection = new SqlConnection(mConnectionString);
        }
        #endregion

        #region "Properties"
        public string ProviderPath
        {
            get { return this.mProviderPath; }            
        }

        public string ObjectQualifier
        {
            get { return this.mObjectQualifier; }
        }

        public string DatabaseOwner
        {
            get { return this.mDatabaseOwner; }
        }
        #endregion

        #region "Public Methods"
        /// <summary>
        /// With no owner or qualifier configured, both parts are empty, so GetAllCityTax becomes
        /// just AlreRio_GetAllCityTax.
        /// </summary>
        private string GetFullyQualifiedName(string name)
        {
            return DatabaseOwner + ObjectQualifier + ModuleQualifier + name;
        }
        #endregion

        #region "CityTax Methods"
        #region "Create CityTax Methods"

        /// <summary>
        /// SqlHelper assigns the array items to the procedure's parameters by position. The order
        /// here (resInd after localCD) must match the CreateCityTax procedure, not CityTaxInfo's
        /// constructor.
        /// </summary>
        public override void CreateCityTax(string state, string localName, string locRate, string schlRate, string whRate, string w2Name, string localCD,
            string resInd, string countyName, string additionalJur, string comments)
        {
            // The cast throws InvalidCastException if DataTransaction holds another kind of
            // transaction.
            SqlTransaction txn = (SqlTransaction)DataTransaction;
            string spName = GetFullyQualifiedName("CreateCityTax");
            SqlHelper.ExecuteNonQuery(txn, spName, 
                                new object[11] { state, localName, locRate, schlRate, whRate, w2Name, localCD, resInd, countyName, additionalJur, comments });
        }            
        #endregion

        #region "Update CityTax Methods"
        /// <summary>
        /// Follows the same positional rule as CreateCityTax, with the id first, for twelve values
        /// in all.
        /// </summary>
        public override void UpdateCityTaxById(long citytaxid, string state, string localName, string locRate, string schlRate, string whRate, string w2Name, string localCD,
            string resInd, string countyName, string additionalJur, string comments)
        {
            SqlTransaction txn = (SqlTransaction)DataTransaction;
            string spName = GetFullyQualifiedName("UpdateCityTaxById");
            SqlHelper.ExecuteNonQuery(txn, spName,
                                new object[12] { citytaxid, state, localName, locRate, schlRate, whRate, w2Name, localCD, resInd, countyName, additionalJur, comments });     
        }
        #endregion

        #region "Delete CityTax Methods"
        /// <summary>
        /// Calls DeleteCityTax with no arguments, inside the current transaction.
        /// </summary>
        public override void DeleteCityTax()
        {
            SqlHelper.ExecuteNonQuery((SqlTransaction)DataTransaction, GetFullyQualifiedName("DeleteCityTax"));            
        }

        public override void DeleteCityTaxByID(long cityTaxID)
        {
            SqlTransaction txn = (SqlTransaction)DataTransaction;
            string spName = GetFullyQualifiedName("DeleteCityTaxByID");
            SqlHelper.ExecuteNonQuery(txn, spName, cityTaxID);
        }
        #endregion

        #region "Search CityTax Methods"
        /// <summary>
        /// Closing the returned reader is left to the caller.
        /// </summary>
        public override IDataReader SearchCityTaxByCity(string state, string city)
        {
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("SearchCityTaxByCity");
            // state and city fill the procedure's two parameters, in that order.
            return SqlHelper.ExecuteReader(cnn, spName, state, city);
        }

        public override IDataReader SearchCityTaxByCode(string localCD)
        {
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("SearchCityTaxByCode");
            return SqlHelper.ExecuteReader(cnn, spName, localCD);
        }

        public override IDataReader SearchCityTaxStates()
        {            
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("SearchCityTaxStates");
            return SqlHelper.ExecuteReader(cnn, spName);
        }


        public override IDataReader GetAllCityTax()
        {
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("GetAllCityTax");
            return SqlHelper.ExecuteReader(cnn, spName);
        }

        public override IDataReader GetCityTaxByID(long cityTaxID)
        {
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("GetCityTaxByID");
            return SqlHelper.ExecuteReader(cnn, spName, cityTaxID);
        }

        /// <summary>
        /// Convert.ToInt32 turns the procedure's scalar into an int. A null result, as when no row
        /// is returned, becomes 0.
        /// </summary>
        public override int SearchCityTaxCount()
        {
            SqlConnection cnn = (SqlConnection)DataConnection;
            string spName = GetFullyQualifiedName("SearchCityTaxCount");
            return Convert.ToInt32(SqlHelper.ExecuteScalar(cnn, spName));
        }
        #endregion
        #endregion

        #region "CityTax Comment Methods"
        #region "Create CityTax Comment Methods"
        /// <summary>
        /// Passes lastUpdate and additionComment by position, in that order.
        /// </summary>
        public override void CreateCityTaxComment(DateTime lastUpdate, string additionComment)
        {
            SqlTransaction txn = (SqlTransaction)DataTransaction;
            string spName = GetFullyQualifiedName("CreateCityTaxComment");
            SqlHelper.ExecuteNonQuery(txn, spName, lastUpdate, additionComment);
        }             
        #endregion

        #region "Select CityTax Comment Methods"

        /// <summary>
        /// Like DeleteCityTax, it takes no arguments and runs inside DataTransaction.
        /// </summary>
        public override void DeleteCityTaxComment()
        {
            SqlHelper.ExecuteNonQuery((SqlTransaction)DataTransaction, GetFullyQualifiedName("DeleteCityTaxComment"));           
        }

        /// <summary>
        /// As with the city tax searches, the caller closes the returned reader.
        /// </summary>
        public override IDataReader SearchCityTaxComment()
        {
            SqlConnection cnn = (SqlConnection)DataConnection; 
            string spName = GetFullyQualifiedName("SearchCityTaxComment");
            return SqlHelper.ExecuteReader(cnn, spName);
        }
        #endregion
        #endregion
    }
}
