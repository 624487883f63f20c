/*
 * Exposes FAQ and category operations by wrapping each DataManager call with connection and
 * transaction handling on the provider from DataProvider.Instance(), which is one shared object.
 * Writes follow a fixed order: OpenConnection, BeginTrans, the DataManager call, Commit, then
 * RollBack in finally if Commit was not reached, and CloseConnection last. Reads skip the
 * transaction but still close the connection in finally. Business rules such as concurrency checks
 * and rebuilding category links live in DataManager, not here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data.SqlClient;

namespace AlreRio.Modules.FAQ.Components
{
    /// <summary>
    /// Each method gets a provider, opens its connection and closes it in finally, so an exception
    /// never leaves the connection open. Each write runs in a transaction of its own.
    /// </summary>
    public class FAQController
    {
        /// <summary>
        /// Default header used when the tab module has no "headertemplate" setting yet. The image
        /// path is relative to the page URL.
        /// </summary>
        public const string HeaderTemplate = "<div class='bgimage' style='background-image: url(../DesktopModules/AlreRio/FAQ/images/faq.jpg);'><h1 class='hdrtext2'>FAQ</h1></div>";
        /// <summary>
        /// The default footer is empty.
        /// </summary>
        public const string FooterTemplate = "";

        #region Actions for FAQs
        public void CreateFAQ(FAQInfo objFAQ)
        {
            // Every method here works on this same provider instance, so the connection and
            // transaction it opens live on that shared object rather than on a local one.
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            // A flag rather than a catch decides rollback. Any exception from DataManager or
            // Commit leaves it false, rolls back in finally and still reaches the caller.
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // DataManager writes the FAQ row and then its category links inside this one
                // transaction, so a failed link insert also undoes the new FAQ row. objFAQ.FAQID
                // is assigned before Commit and is not reset on rollback.
                dm.CreateFAQ(objFAQ);  
                // The flag is set only after Commit returns, so a failed commit is also rolled
                // back.
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                // The connection is closed after the rollback, which needs it open.
                provider.CloseConnection();
            }
        }

        public void DeleteFAQ(FAQInfo objFAQ)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // A stale or missing FAQ makes DataManager throw ArgumentException before any row
                // is deleted, so the rollback in finally has nothing of this call to undo.
                dm.DeleteFAQ(objFAQ);    
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        public void UpdateFAQ(FAQInfo objFAQ)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // On success the stored DateTimeStamp becomes DateTime.Now while objFAQ keeps its
                // old value, so calling UpdateFAQ twice with the same object throws
                // ArgumentException on the second call.
                dm.UpdateFAQ(objFAQ);                
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        public FAQInfo GetFAQ(long FAQID, int moduleID)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                // The return value is computed before finally runs, so the connection closes only
                // after DataManager has filled the FAQ and its categories; a missing FAQ returns
                // null.
                return dm.GetFAQ(FAQID, moduleID);
            }
            finally
            {
                provider.CloseConnection();
            }            
        }

        public List<FAQInfo> SearchFAQ(string filter, int moduleID)
        {     
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                // A null filter throws inside DataManager; finally still closes the connection and
                // the exception reaches the caller.
                return dm.SearchFAQ(filter, moduleID);
            }
            finally
            {
                provider.CloseConnection();
            }            
        }

        public List<FAQInfo> SearchFAQByFilter(string filter, long categoryID, int moduleID)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                // Category filtering runs first and the text filter second, so an empty filter
                // returns every FAQ of the module that is linked to categoryID.
                return dm.SearchFAQByFilter(filter, categoryID, moduleID);
            }
            finally
            {
                provider.CloseConnection();
            }            
        }

        public List<FAQInfo> SearchFAQByCatetory(long categoryID, int moduleID)
        {
 
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                // No transaction is opened; the result joins this module's FAQs with every
                // category link row, from all modules.
                return dm.SearchFAQByCatetory(categoryID, moduleID);
            }
            finally
            {
                provider.CloseConnection();
            }            
        }

        #endregion

        #region Actions for Categories
        public List<FAQCategoryDefinitionInfo> GetAllFAQCategoryDefinitions()
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                return dm.GetAllFAQCategoryDefinitions();
            }
            finally
            {
                provider.CloseConnection();
            }            
        }

        /// <summary>
        /// Loads every definition and filters in memory, so each call queries the database.
        /// List.Find returns null when no ID matches.
        /// </summary>
        public FAQCategoryDefinitionInfo GetFAQCategoryDefinition(long CategoryDefinitionID)
        {
            return GetAllFAQCategoryDefinitions().Find(delegate(FAQCategoryDefinitionInfo x) { return x.CategoryDefinitionID == CategoryDefinitionID; });
        }

        public void CreateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // DataManager copies the new CategoryDefinitionID onto the object before Commit;
                // if Commit fails, the object keeps an ID whose row was rolled back.
                dm.CreateFAQCategoryDefinition(objFAQCategoryDefinition);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        public void UpdateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // No concurrency check is made for definitions, so of two updates to the same name
                // the last one wins.
                dm.UpdateFAQCategoryDefinition(objFAQCategoryDefinition);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        public void DeleteFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                DataManager dm = new DataManager(provider);
                // The definition's link rows, from every module, and the definition itself are
                // deleted in this one transaction, so either all of them go or none do.
                dm.DeleteFAQCategoryDefinition(objFAQCategoryDefinition);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        /// <summary>
        /// Read-only check, so no transaction is opened.
        /// </summary>
        public bool IsExsitingRefereceCategory(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                DataManager dm = new DataManager(provider);
                // DeleteFAQCategoryDefinition does not consult this result, so a caller that must
                // keep categories still in use has to call this first.
                return dm.IsExsitingRefereceCategory(objFAQCategoryDefinition);
            }
            finally
            {
                provider.CloseConnection();
            }            
        }
        #endregion

    }
}
