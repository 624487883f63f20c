/*
 * Implements the module's DataProvider on SQL Server by calling stored procedures through the
 * SqlHelper application block. The constructor reads the default provider of the "data" provider
 * configuration once and resolves the connection string, object qualifier and database owner. It
 * then builds, without opening, the SqlConnection kept in DataConnection. Every call names its
 * procedure through GetFullyQualifiedName, so all procedures carry the owner, qualifier and
 * "AlreRio_" prefix. Read methods run inside DataTransaction when one is set and on DataConnection
 * otherwise, while the create, update and delete methods use only DataTransaction, so callers must
 * set a transaction before writing.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using DotNetNuke;
using DotNetNuke.Framework.Providers;
using Microsoft.ApplicationBlocks.Data;

namespace AlreRio.Modules.FAQ.Components
{
    public class SqlDataProvider : DataProvider
    {

        #region Private Members

        private const string ProviderType = "data";
        private const string ModuleQualifier = "AlreRio_";

        private string _connectionString;
        private string _providerPath;
        private string _objectQualifier;
        private string _databaseOwner;
        /// <summary>
        /// Set as a field initializer, so it is already available when the constructor body reads
        /// the default provider from it.
        /// </summary>
        ProviderConfiguration _providerConfiguration = ProviderConfiguration.GetProviderConfiguration(ProviderType);

        #endregion

        #region Constructors
        public SqlDataProvider()
        {

            // Read the configuration specific information for this provider
            Provider objProvider = ((Provider)(_providerConfiguration.Providers[_providerConfiguration.DefaultProvider]));

            //Read the attributes for this provider
            if (objProvider.Attributes["connectionStringName"] != null && objProvider.Attributes["connectionStringName"] != "" && ConfigurationManager.ConnectionStrings[objProvider.Attributes["connectionStringName"]].ConnectionString != "")
            {
                // A named entry from the connectionStrings section wins over the provider's own
                // connectionString attribute, but only when connectionStringName is set and the
                // named entry's string is non-empty.
                _connectionString = ConfigurationManager.ConnectionStrings[objProvider.Attributes["connectionStringName"]].ConnectionString;
            }
            else
            {
                // Fallback used when connectionStringName is missing or empty, or when it names an
                // entry whose connection string is empty.
                _connectionString = objProvider.Attributes["connectionString"];
            }
            _providerPath = objProvider.Attributes["providerPath"];
            _objectQualifier = objProvider.Attributes["objectQualifier"];
            // Makes a non-empty qualifier end in an underscore so it joins cleanly to the module
            // prefix, e.g. "dnn" becomes "dnn_", while "dnn_" and "" stay as they are.
            if (_objectQualifier != "" & _objectQualifier.EndsWith("_") == false)
            {
                _objectQualifier = _objectQualifier + "_";
            }
            _databaseOwner = objProvider.Attributes["databaseOwner"];
            // Applies the same rule to the owner using a dot, e.g. "dbo" becomes "dbo." so that
            // owner and procedure name form a two-part name; an empty owner stays empty and leaves
            // the name unqualified.
            if (_databaseOwner != "" & _databaseOwner.EndsWith(".") == false)
            {
                _databaseOwner = _databaseOwner + ".";
            }

            // Creates the connection without opening it; the read methods hand this same instance
            // to SqlHelper whenever no transaction is set.
            DataConnection = new SqlConnection(_connectionString);

        }

        #endregion

        #region IDataProvider Members

        /// <summary>
        /// These properties expose the values as the constructor resolved them, with the trailing
        /// "_" and "." already added.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
        }

        public string ProviderPath
        {
            get { return _providerPath; }
        }

        public string ObjectQualifier
        {
            get { return _objectQualifier; }
        }

        public string DatabaseOwner
        {
            get { return _databaseOwner; }
        }

        private string GetFullyQualifiedName(string name)
        {
            // Example: owner "dbo.", qualifier "dnn_" and name "GetFAQ" give
            // "dbo.dnn_AlreRio_GetFAQ". With both empty the result is "AlreRio_GetFAQ".
            return DatabaseOwner + ObjectQualifier + ModuleQualifier + name;
        }

        private object GetNull(object Field)
        {
            return DotNetNuke.Common.Utilities.Null.GetNull(Field, DBNull.Value);
        }


        #endregion

        #region FAQInfo
        /// <summary>
        /// SqlHelper matches the values to the stored procedure's parameters by position in their
        /// declared order, so fAQID must stay ahead of moduleId. The returned reader belongs to the
        /// caller, who must close it.
        /// </summary>
        public override IDataReader GetFAQ(long fAQID, int moduleId)
        {
            // While a transaction is set, the read goes through it so it runs with the pending
            // writes; otherwise it uses the shared connection.
            if (DataTransaction != null)
            {
			    SqlTransaction t = (SqlTransaction)(DataTransaction);
                return SqlHelper.ExecuteReader(t, GetFullyQualifiedName("GetFAQ"), fAQID, moduleId);
            }
            else
            {
                SqlConnection connection = (SqlConnection)(DataConnection);
                return SqlHelper.ExecuteReader(connection, GetFullyQualifiedName("GetFAQ"), fAQID, moduleId);
            }
        }

        /// <summary>
        /// Lists by module; the ListFAQ procedure receives moduleId as its only parameter.
        /// </summary>
        public override IDataReader GetAllFAQs(int moduleId)
        {
            if (DataTransaction != null)
            {
			    SqlTransaction t = (SqlTransaction)(DataTransaction);
                return SqlHelper.ExecuteReader(t, GetFullyQualifiedName("ListFAQ"), moduleId);
            }
            else
            {
                SqlConnection connection = (SqlConnection)(DataConnection);
                return SqlHelper.ExecuteReader(connection, GetFullyQualifiedName("ListFAQ"), moduleId);
            }
        }

        /// <summary>
        /// Runs only on DataTransaction. The first column of the first row returned by the
        /// procedure is converted to long and returned, and a null scalar converts to 0. The six
        /// values must keep the procedure's parameter order.
        /// </summary>
        public override long CreateFAQ(string question, string questionRichText, string answer, string answerRichText, int moduleID, DateTime dateTimeStamp)
        {
            return Convert.ToInt64(SqlHelper.ExecuteScalar(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("CreateFAQ"), question, questionRichText, answer, answerRichText, moduleID, dateTimeStamp));
        }

        /// <summary>
        /// The seven values are passed in this order, which must match the UpdateFAQ procedure's
        /// parameter list; the call is made on DataTransaction only.
        /// </summary>
        public override void UpdateFAQ(long fAQID, string question, string questionRichText, string answer, string answerRichText, int moduleID, DateTime dateTimeStamp)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("UpdateFAQ"), fAQID, question, questionRichText, answer, answerRichText, moduleID, dateTimeStamp);
        }

        /// <summary>
        /// Deletes through DataTransaction by fAQID only.
        /// </summary>
        public override void DeleteFAQ(long fAQID)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("DeleteFAQ"), fAQID);
        }

        #endregion

        #region FAQCategoryDefinitionInfo

        public override IDataReader GetFAQCategoryDefinition(long categoryDefinitionID)
        {
            if (DataTransaction != null)
            {
			    SqlTransaction t = (SqlTransaction)(DataTransaction);
                return SqlHelper.ExecuteReader(t, GetFullyQualifiedName("GetFAQCategoryDefinition"), categoryDefinitionID);
            }
            else
            {
                SqlConnection connection = (SqlConnection)(DataConnection);
                return SqlHelper.ExecuteReader(connection, GetFullyQualifiedName("GetFAQCategoryDefinition"), categoryDefinitionID);
            }
        }

        /// <summary>
        /// Takes no parameters, so the procedure name is the only argument; the transaction and
        /// connection branches otherwise match the single-item read.
        /// </summary>
        public override IDataReader GetAllFAQCategoryDefinitions()
        {
            if (DataTransaction != null)
            {
                return SqlHelper.ExecuteReader(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("ListFAQCategoryDefinition"));
            }
            else
            {
                return SqlHelper.ExecuteReader(((SqlConnection)(DataConnection)), GetFullyQualifiedName("ListFAQCategoryDefinition"));
            }
        }

        /// <summary>
        /// Returns the procedure's scalar as a long, as CreateFAQ does, and needs DataTransaction
        /// to be set.
        /// </summary>
        public override long CreateFAQCategoryDefinition(string categoryName)
        {
            return Convert.ToInt64(SqlHelper.ExecuteScalar(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("CreateFAQCategoryDefinition"), categoryName));
        }

        public override void UpdateFAQCategoryDefinition(long categoryDefinitionID, string categoryName)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("UpdateFAQCategoryDefinition"), categoryDefinitionID, categoryName);
        }

        public override void DeleteFAQCategoryDefinition(long categoryDefinitionID)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("DeleteFAQCategoryDefinition"), categoryDefinitionID);
        }

        #endregion

        #region FAQCategoryInfo
        public override IDataReader GetFAQCategory(long fAQCategoryID)
        {
            if (DataTransaction != null)
            {
			    SqlTransaction t = (SqlTransaction)(DataTransaction);
                return SqlHelper.ExecuteReader(t, GetFullyQualifiedName("GetFAQCategory"), fAQCategoryID);
            }
            else
            {
                SqlConnection connection = (SqlConnection)(DataConnection);
                return SqlHelper.ExecuteReader(connection, GetFullyQualifiedName("GetFAQCategory"), fAQCategoryID);
            }
        }

        /// <summary>
        /// Calls ListFAQCategory with no parameters, so the result is not narrowed to one FAQ or
        /// module.
        /// </summary>
        public override IDataReader GetAllFAQCategorys()
        {
            if (DataTransaction != null)
            {
                return SqlHelper.ExecuteReader(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("ListFAQCategory"));
            }
            else
            {
                return SqlHelper.ExecuteReader(((SqlConnection)(DataConnection)), GetFullyQualifiedName("ListFAQCategory"));
            }
        }

        /// <summary>
        /// Links an FAQ to a category definition inside DataTransaction and returns the procedure's
        /// scalar as a long; fAQID must come before categoryDefinitionID.
        /// </summary>
        public override long CreateFAQCategory(long fAQID, long categoryDefinitionID)
        {
            return Convert.ToInt64(SqlHelper.ExecuteScalar(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("CreateFAQCategory"), fAQID, categoryDefinitionID));
        }

        public override void UpdateFAQCategory(long fAQCategoryID, long fAQID, long categoryDefinitionID)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("UpdateFAQCategory"), fAQCategoryID, fAQID, categoryDefinitionID);
        }

        public override void DeleteFAQCategory(long fAQCategoryID)
        {
            SqlHelper.ExecuteNonQuery(((SqlTransaction)(DataTransaction)), GetFullyQualifiedName("DeleteFAQCategory"), fAQCategoryID);
        }

        #endregion

    }
}
