/*
 * Maps a glossary term onto the dbo.AlreRio_Glossary table for LINQ to SQL and sends reads and
 * writes of terms, term-category links and category definitions through one controller. Each
 * controller method gets a DataProvider from DataProvider.Instance(), wraps it in a new
 * DataManager and passes the call on. DataManager does the querying, while the controller owns the
 * connection and the transaction. List results are copied into List objects, and single lookups
 * return either DataManager's result or its first match, with no further filtering here. A write
 * is kept only once Commit returns, and an exception before that rolls back the whole call,
 * including both steps of UpdateGlossary.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;

using DotNetNuke.Entities.Modules;

namespace AlreRio.Modules.Glossary.Components
{
    /// <summary>
    /// Holds one glossary term. Term and Definition default to empty strings and Categories to an
    /// empty list, but each setter accepts null.
    /// </summary>
    [Table(Name = "dbo.AlreRio_Glossary")]
    public class GlossaryInfo
    {
        #region Private Fields
        /// <summary>
        /// These backing fields are named by the Storage strings in the Column attributes below,
        /// and LINQ to SQL reaches them by those names, so renaming a field without changing its
        /// attribute breaks the mapping at run time.
        /// </summary>
        protected long _glossaryID;
        protected int _moduleID;
        protected DateTime _dateTimeStamp;
        protected string _term = string.Empty;
        protected string _definition = string.Empty;
        /// <summary>
        /// No Column attribute covers this list, so it is not part of the mapped term row;
        /// UpdateGlossary hands the whole object to DataManager for a separate category step.
        /// </summary>
        private List<GlossaryCategoryDefinitionInfo> _categories = new List<GlossaryCategoryDefinitionInfo>();

        #endregion

        #region Public Constructors
        /// <summary>
        /// The edit page builds a new term with this constructor, which leaves GlossaryID at 0
        /// until a saved row supplies one.
        /// </summary>
        public GlossaryInfo()
        {
        }

        /// <summary>
        /// Leaves Categories as the empty list; callers fill it separately.
        /// </summary>
        public GlossaryInfo(long glossaryID, string term, string definition, int moduleID, DateTime dateTimeStamp)
        {
            GlossaryID = glossaryID;
            Term = term;
            Definition = definition;
            ModuleID = moduleID;
            DateTimeStamp = dateTimeStamp;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// IsDbGenerated with AutoSync.OnInsert marks the identity as assigned by the database and
        /// copied back into _glossaryID after a LINQ to SQL insert. Until then a new object holds
        /// 0, which the edit page reads as not yet saved.
        /// </summary>
        [Column(Storage = "_glossaryID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long GlossaryID
        {
            get { return _glossaryID; }
            set { _glossaryID = value; }
        }

        /// <summary>
        /// The column allows 200 characters and no nulls, but the property checks neither, so a
        /// longer or null term is passed on as it is.
        /// </summary>
        [Column(Storage = "_term", DbType = "NVarChar(200) NOT NULL", CanBeNull = false)]
        public string Term
        {
            get { return _term; }
            set { _term = value; }
        }

        /// <summary>
        /// Same as Term, but the column allows 4000 characters.
        /// </summary>
        [Column(Storage = "_definition", DbType = "NVarChar(4000) NOT NULL", CanBeNull = false)]
        public string Definition
        {
            get { return _definition; }
            set { _definition = value; }
        }

        /// <summary>
        /// Ties the term to one module instance; the list methods take a module ID, and the edit
        /// page compares this value with its own ModuleId to refuse terms of other instances.
        /// </summary>
        [Column(Storage = "_moduleID", DbType = "Int NOT NULL")]
        public int ModuleID
        {
            get { return _moduleID; }
            set { _moduleID = value; }
        }

        /// <summary>
        /// UpdateGlossary writes DateTime.Now, the server's local time, instead of whatever value
        /// this property holds.
        /// </summary>
        [Column(Storage = "_dateTimeStamp", DbType = "DateTime NOT NULL")]
        public DateTime DateTimeStamp
        {
            get { return _dateTimeStamp; }
            set { _dateTimeStamp = value; }
        }

        /// <summary>
        /// Because the setter takes null, readers must handle both a null list and an empty one, as
        /// the edit page's loader does.
        /// </summary>
        public List<GlossaryCategoryDefinitionInfo> Categories
        {
            get { return _categories; }
            // Assigning swaps the reference; items of the old list are not carried over.
            set { _categories = value; }
        }
        #endregion
    }
    /// <summary>
    /// Every method opens its own connection and closes it in finally, so no connection outlives a
    /// call. Reads run without a transaction, and each write runs in one transaction of its own.
    /// </summary>
    public class GlossaryController
    {
        #region GlossaryInfo Methods
        /// <summary>
        /// The edit page treats a null result from here as a foreign term and redirects away.
        /// </summary>
        public GlossaryInfo GetGlossary(long glossaryID)
        {
            DataProvider objProvider = DataProvider.Instance();
            // OpenConnection is called before try, so if it throws, finally does not run and
            // CloseConnection is not called.
            objProvider.OpenConnection();
            try
            {
                // A new DataManager is built on this call's provider each time, and the controller
                // keeps no reference to it.
                DataManager datamanager = new DataManager(objProvider);
                // The return expression is evaluated before the finally block runs, so the data is
                // read while the connection is still open.
                return datamanager.GetGlossary(glossaryID);
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        public List<GlossaryInfo> ListGlossary(int moduleID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                // ToList runs inside try, so the whole result is read before CloseConnection in
                // finally. A sequence returned as it is could be read only after the connection
                // had closed.
                return datamanager.ListGlossary(moduleID).ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// The view passes the filter already trimmed.
        /// </summary>
        public List<GlossaryInfo> ListGlossaryByFilter(int moduleID, string filter)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                // The filter goes to DataManager unchanged; this layer adds no trimming, escaping
                // or wildcards.
                return datamanager.ListGlossaryByFilter(moduleID, filter).ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// The view calls this only for a nonzero category; 0 goes to ListGlossaryByFilter instead.
        /// </summary>
        public List<GlossaryInfo> ListGlossaryByFilterAndCategory(int moduleID, string filter, long glossaryCategoryDefinitionID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.ListGlossaryByFilterAndCategory(moduleID, filter, glossaryCategoryDefinitionID).ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        public List<GlossaryInfo> ListGlossaryByCategory(int moduleID, long glossaryCategoryDefinitionID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.ListGlossaryByCategory(moduleID, glossaryCategoryDefinitionID).ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// The letter is passed through unchanged; the view sends "%" for "All".
        /// </summary>
        public List<GlossaryInfo> ListGlossaryByLetter(int moduleID, string letter)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.ListGlossaryByLetter(moduleID, letter).ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// The transaction begins only after OpenConnection, since it runs on that open connection.
        /// </summary>
        public void CreateGlossary(GlossaryInfo objGlossary)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            // Set only after Commit returns, so an exception from DataManager or from Commit
            // itself leads to RollBack in finally.
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // The whole object is passed, so its fields go in as the caller set them; unlike
                // UpdateGlossary, no category step follows here.
                datamanager.CreateGlossary(objGlossary);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                // RollBack runs before CloseConnection so the transaction ends on the connection
                // that owns it.
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Same order as CreateGlossary: open, begin, write, commit or roll back, then close.
        /// </summary>
        public void UpdateGlossary(GlossaryInfo objGlossary)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            // Each write gets its own provider and transaction, so two controller calls made one
            // after the other commit separately; only the two steps inside UpdateGlossary share
            // one.
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // The fields are passed one by one with DateTime.Now as the new timestamp, and the
                // row to change is chosen by GlossaryID.
                datamanager.UpdateGlossary(objGlossary.GlossaryID, objGlossary.Term, objGlossary.Definition, objGlossary.ModuleID, DateTime.Now);
                // This runs after the term update in the same transaction, so if the category step
                // throws, the term change is rolled back too and neither change is kept.
                datamanager.ReCreateGlossaryCategory(objGlossary);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Same commit-or-rollback order as CreateGlossary.
        /// </summary>
        public void DeleteGlossary(GlossaryInfo objGlossary)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // Only GlossaryID is used; the other fields of the object are ignored.
                datamanager.DeleteGlossary(objGlossary.GlossaryID);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }
        #endregion

        #region  GlossaryCategory Methods

        /// <summary>
        /// Reads on its own connection without a transaction, like the other reads.
        /// </summary>
        public GlossaryCategoryInfo GetGlossaryCategory(long glossaryCategoryID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.GetGlossaryCategory(glossaryCategoryID);
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        public List<GlossaryCategoryInfo> ListGlossaryCategory()
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                // Takes no module or term ID, so the result is not narrowed by either here.
                return datamanager.ListGlossaryCategory().ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        public GlossaryCategoryInfo GetByGlossary(long glossaryID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                // FirstOrDefault keeps only the first link DataManager yields. A term with three
                // categories gives back just one of them, and a term with none gives null.
                return datamanager.GetGlossaryCategoryByGlossary(glossaryID).FirstOrDefault();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        public GlossaryCategoryInfo GetByGlossaryCategoryDefinition(long glossaryCategoryDefinitionID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                // Same first-or-null rule: if many terms use this definition, still only one link
                // comes back.
                return datamanager.GetGlossaryCategoryByGlossaryCategoryDefinition(glossaryCategoryDefinitionID).FirstOrDefault();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Same commit-or-rollback order as CreateGlossary.
        /// </summary>
        public void CreateGlossaryCategory(GlossaryCategoryInfo objGlossaryCategory)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                datamanager.CreateGlossaryCategory(objGlossaryCategory);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        public void UpdateGlossaryCategory(GlossaryCategoryInfo objGlossaryCategory)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // Rewrites the link identified by GlossaryCategoryID so that it points at the
                // given term and definition IDs.
                datamanager.UpdateGlossaryCategory(objGlossaryCategory.GlossaryCategoryID, objGlossaryCategory.GlossaryID, objGlossaryCategory.GlossaryCategoryDefinitionID);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Takes an ID, unlike DeleteGlossaryCategoryDefinition, which takes the whole object.
        /// </summary>
        public void DeleteGlossaryCategory(long glossaryCategoryID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // The link is deleted by ID alone, so no object has to be loaded first.
                datamanager.DeleteGlossaryCategory(glossaryCategoryID);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        #endregion

        #region  GlossaryCategoryDefinition Methods

        public GlossaryCategoryDefinitionInfo GetGlossaryCategoryDefinition(long glossaryCategoryDefinitionID)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.GetGlossaryCategoryDefinition(glossaryCategoryDefinitionID);
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Takes no module ID, so the list is not narrowed by module here; the view and the term
        /// editor show the same definitions.
        /// </summary>
        public List<GlossaryCategoryDefinitionInfo> ListGlossaryCategoryDefinition()
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            try
            {
                DataManager datamanager = new DataManager(objProvider);
                return datamanager.ListGlossaryCategoryDefinition().ToList();
            }
            finally
            {
                objProvider.CloseConnection();
            }
        }

        /// <summary>
        /// Same commit-or-rollback order as CreateGlossary.
        /// </summary>
        public void CreateGlossaryCategoryDefinition(GlossaryCategoryDefinitionInfo objGlossaryCategoryDefinition)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                datamanager.CreateGlossaryCategoryDefinition(objGlossaryCategoryDefinition);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        public void UpdateGlossaryCategoryDefinition(GlossaryCategoryDefinitionInfo objGlossaryCategoryDefinition)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // Only the ID and CategoryName are sent, so renaming is the one change this method
                // can make to a definition.
                datamanager.UpdateGlossaryCategoryDefinition(objGlossaryCategoryDefinition.GlossaryCategoryDefinitionID, objGlossaryCategoryDefinition.CategoryName);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }

        public void DeleteGlossaryCategoryDefinition(GlossaryCategoryDefinitionInfo objGlossaryCategoryDefinition)
        {
            DataProvider objProvider = DataProvider.Instance();
            objProvider.OpenConnection();
            objProvider.BeginTrans();
            bool _commitSucceded = false;
            try
            {

                DataManager datamanager = new DataManager(objProvider);
                // Only the definition's ID is taken from the object.
                datamanager.DeleteGlossaryCategoryDefinition(objGlossaryCategoryDefinition.GlossaryCategoryDefinitionID);
                objProvider.Commit();
                _commitSucceded = true;
            }
            finally
            {
                if (!_commitSucceded)
                    objProvider.RollBack();

                objProvider.CloseConnection();
            }
        }
        #endregion
    }
}
