/*
 * Abstract data-access contract for the FAQ module. A single concrete subclass is built by
 * reflection in the static constructor and shared through Instance. Read methods return
 * IDataReader, which DataManager maps with CBO. Create methods return the generated ID.
 */
using System.Data;

namespace AlreRio.Modules.FAQ.Components
{
    public abstract partial class DataProvider:AlreRio.Common.TransDataProvider
    {
		#region Shared/Static Methods
		
		/// <summary>
		/// Set once by the static constructor, so Instance returns the same object on every call.
		/// An exception thrown during creation surfaces as a TypeInitializationException on first
		/// use of the class.
		/// </summary>
		private static DataProvider objProvider = null;

		static DataProvider()
		{
			CreateProvider();
		}
		
		private static void CreateProvider()
		{
			// The cast throws if the created object is not a DataProvider.
			objProvider =(DataProvider)DotNetNuke.Framework.Reflection.CreateObject("data", "AlreRio.Modules.FAQ.Components", "");
		}

        public static DataProvider Instance()
		{
			return objProvider;
		}

		#endregion Shared/Static Methods
    
        #region FAQ
        
        public abstract IDataReader GetFAQ(long fAQID, int moduleId);

        public abstract IDataReader GetAllFAQs(int moduleId);

        // 會傳回一個 FAQ ID
        public abstract long CreateFAQ(string question, string questionRichText, string answer, string answerRichText, int moduleID, System.DateTime dateTimeStamp);        

        /// <summary>
        /// DataManager passes DateTime.Now as dateTimeStamp, and CheckConcurrencyException later
        /// compares against the stored value.
        /// </summary>
        public abstract void UpdateFAQ(long fAQID, string question, string questionRichText, string answer, string answerRichText, int moduleID, System.DateTime dateTimeStamp);
       
        public abstract void DeleteFAQ(long fAQID);

        #endregion FAQ

        #region FAQCategory

        public abstract IDataReader GetFAQCategory(long fAQCategoryID);

        /// <summary>
        /// Returns every link row unfiltered. DataManager filters them by FAQ or by definition in
        /// memory.
        /// </summary>
        public abstract IDataReader GetAllFAQCategorys();

        /// <summary>
        /// One row ties one FAQ to one category definition. The returned ID is the link row's own
        /// ID.
        /// </summary>
        public abstract long CreateFAQCategory(long fAQID, long categoryDefinitionID);

        public abstract void UpdateFAQCategory(long fAQCategoryID, long fAQID, long categoryDefinitionID);

        public abstract void DeleteFAQCategory(long fAQCategoryID);


        // FAQCategoryDefinition

        public abstract IDataReader GetFAQCategoryDefinition(long categoryDefinitionID);
        
        public abstract IDataReader GetAllFAQCategoryDefinitions();

        public abstract long CreateFAQCategoryDefinition(string categoryName);

        public abstract void UpdateFAQCategoryDefinition(long categoryDefinitionID, string categoryName);

        public abstract void DeleteFAQCategoryDefinition(long categoryDefinitionID);

        #endregion FAQCategory
    }
}
