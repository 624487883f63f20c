/*
 * Creates, updates, deletes and searches FAQ entries and the category definitions they are tagged
 * with, calling the DataProvider given to the constructor. An entry's category tags are stored as
 * separate link rows, and they are rebuilt by deleting every link for the entry and then inserting
 * one per item in its Categories list. Update and delete first reload the stored entry and compare
 * DateTimeStamp, and they throw if the stamps differ. Reads pull whole tables through CBO, then
 * filter, join and search them in memory.
 */
using System;
using System.Collections.Generic;
using DotNetNuke.Common.Utilities;
using Microsoft.ApplicationBlocks.Data;
using AlreRio.Modules.Resource;

namespace AlreRio.Modules.FAQ.Components
{
	public class DataManager 
	{
		
		#region FAQ


		/// <summary>
		/// Every method calls through this provider, so it must be non-null before any call.
		/// </summary>
		protected DataProvider mProvider = null;
				
		public DataManager(DataProvider provider)
		{
			mProvider = provider;
		}
		
		public void CreateFAQ(FAQInfo objFAQ)
		{			
			// The generated ID is written back onto objFAQ so the link rows below use it.
			// DateTime.Now becomes the stored stamp, but objFAQ.DateTimeStamp is not set here, so
			// UpdateFAQ or DeleteFAQ need an entry reloaded through GetFAQ.
			objFAQ.FAQID = mProvider.CreateFAQ(objFAQ.Question, objFAQ.QuestionRichText, objFAQ.Answer, objFAQ.AnswerRichText, objFAQ.ModuleID, DateTime.Now);
			ReCreateFAQCategory(objFAQ);
		}

        /// <summary>
        /// Replaces the links instead of comparing old and new. A null or empty Categories leaves
        /// the entry with no links. A definition listed twice gets two link rows.
        /// </summary>
        private void ReCreateFAQCategory(FAQInfo objFAQ)
        {
            DeleteFAQCategoryByFAQ(objFAQ.FAQID);

            if (objFAQ.Categories != null)
            {
                foreach (FAQCategoryDefinitionInfo cat in objFAQ.Categories)
                {
                    mProvider.CreateFAQCategory(objFAQ.FAQID, cat.CategoryDefinitionID);
                }
            }
        }

        private void DeleteFAQCategoryByFAQ(long faqID)
        {
            // Reads the link rows of every FAQ in every module and keeps only this entry's rows.
            List<FAQCategoryInfo> categories = CBO.FillCollection<FAQCategoryInfo>(mProvider.GetAllFAQCategorys());
            categories = categories.FindAll(delegate(FAQCategoryInfo x) { return x.FAQID == faqID; });
            categories.ForEach(delegate(FAQCategoryInfo x) { mProvider.DeleteFAQCategory(x.FAQCategoryID); });
        }

        public void DeleteFAQ(FAQInfo objFAQ)
        {
            // The check runs before anything is removed, so a stale object throws and nothing is
            // deleted. Links go before the entry itself.
            CheckConcurrencyException(objFAQ);

            // 刪除類別
            DeleteFAQCategoryByFAQ(objFAQ.FAQID);
             //刪除問題
            mProvider.DeleteFAQ(objFAQ.FAQID);
        }

        /// <summary>
        /// 檢查資料是否已經過期 - 檢查 DateTimeStamp、ID是否相同
        /// </summary>
        /// <param name="objFAQ"></param>
        protected void CheckConcurrencyException(FAQInfo objFAQ)
        {
            // Looks the entry up by both ID and module, so an entry from another module counts as
            // missing and also throws.
            FAQInfo storedFAQ = this.GetFAQ(objFAQ.FAQID, objFAQ.ModuleID);

            // Exact equality: any difference from the stamp set by the last create or update
            // rejects the call.
            if (storedFAQ == null || storedFAQ.DateTimeStamp != objFAQ.DateTimeStamp)
                throw new ArgumentException(Strings.E_ConcurrencyException);
        }

		public void UpdateFAQ(FAQInfo objFAQ)
		{
            CheckConcurrencyException(objFAQ);
            // Links are rebuilt before the row update. The row then gets a new DateTime.Now stamp,
            // so any copy loaded before this call fails the next check.
            ReCreateFAQCategory(objFAQ);
            mProvider.UpdateFAQ(objFAQ.FAQID, objFAQ.Question, objFAQ.QuestionRichText, objFAQ.Answer, objFAQ.AnswerRichText, objFAQ.ModuleID, DateTime.Now);
		}

        public FAQInfo GetFAQ(long FAQID, int moduleID)
        {
            // A reader with no row gives null, which is returned before the category join is
            // attempted.
            FAQInfo faq = CBO.FillObject<FAQInfo>(mProvider.GetFAQ(FAQID, moduleID));
            if (faq == null)
                return null;
            // 因為尚未在 SP 內處理分類離連的部分所以先在這裡做好
            List<FAQCategoryDefinitionInfo> categoryDefinitions = CBO.FillCollection<FAQCategoryDefinitionInfo>(mProvider.GetAllFAQCategoryDefinitions());
            // Keeps this entry's link rows and maps each one to its definition by
            // CategoryDefinitionID. A link whose definition is not in the definition list maps to
            // null. For example, links to definitions 3 and 7 with only 3 defined give [definition
            // 3, null].
            faq.Categories = CBO.FillCollection<FAQCategoryInfo>(mProvider.GetAllFAQCategorys()).FindAll(delegate(FAQCategoryInfo x) { return x.FAQID == faq.FAQID; }).ConvertAll<FAQCategoryDefinitionInfo>(delegate(FAQCategoryInfo x) { return categoryDefinitions.Find(delegate(FAQCategoryDefinitionInfo y) { return y.CategoryDefinitionID == x.CategoryDefinitionID; }); });
            
            return faq;
        }

        public List<FAQInfo> SearchFAQ(string filter, int moduleID)
        {
            List<FAQInfo> faqs = CBO.FillCollection<FAQInfo>(mProvider.GetAllFAQs(moduleID));
            // Case-insensitive substring match on Question or Answer, limited to moduleID. An
            // empty filter matches every entry. A null filter, Question or Answer throws
            // NullReferenceException.
            faqs = faqs.FindAll(
                delegate(FAQInfo x) { return (x.Question.ToLower().Contains(filter.ToLower()) || x.Answer.ToLower().Contains(filter.ToLower())); }
                );

            return faqs;
        }

        public List<FAQInfo> SearchFAQByFilter(string filter, long categoryID, int moduleID)
        {
            // Narrows to the category first, then applies the same text match as SearchFAQ.
            List<FAQInfo> list = SearchFAQByCatetory(categoryID, moduleID);
            List<FAQInfo> faqlist = list.FindAll(delegate(FAQInfo x) { return (x.Question.ToLower().Contains(filter.ToLower()) || x.Answer.ToLower().Contains(filter.ToLower())); });

            return faqlist;
        }

        public List<FAQInfo> SearchFAQByCatetory(long categoryID, int moduleID)
        {
            List<FAQInfo> faqs = CBO.FillCollection<FAQInfo>(mProvider.GetAllFAQs(moduleID));

            List<FAQCategoryInfo> categoryList = CBO.FillCollection<FAQCategoryInfo>(mProvider.GetAllFAQCategorys());
            // Link rows for this definition from all modules. The module limit comes from faqs,
            // not from this list.
            categoryList = categoryList.FindAll(delegate(FAQCategoryInfo x) { return x.CategoryDefinitionID == categoryID; });

            // Keeps entries of this module that have at least one matching link. A definition with
            // no links gives an empty list.
            return faqs.FindAll(delegate(FAQInfo x) { return categoryList.Exists(delegate(FAQCategoryInfo y) { return y.FAQID == x.FAQID; }); });
        }

        #endregion FAQ

        #region FAQCatetory


        public List<FAQCategoryDefinitionInfo> GetAllFAQCategoryDefinitions()
        {
            return CBO.FillCollection<FAQCategoryDefinitionInfo>(mProvider.GetAllFAQCategoryDefinitions());
        }

        public FAQCategoryDefinitionInfo GetFAQCategoryDefinition(long CategoryDefinitionID)
        {
            // Returns null when no definition has that ID.
            return GetAllFAQCategoryDefinitions().Find(delegate(FAQCategoryDefinitionInfo x) { return x.CategoryDefinitionID == CategoryDefinitionID; });
        }

        public void CreateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {            
            // The new ID is written back so the caller can use the object at once.
            objFAQCategoryDefinition.CategoryDefinitionID = mProvider.CreateFAQCategoryDefinition(objFAQCategoryDefinition.CategoryName);
        }

        public void UpdateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            mProvider.UpdateFAQCategoryDefinition(objFAQCategoryDefinition.CategoryDefinitionID, objFAQCategoryDefinition.CategoryName);
        }

        public void DeleteFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {            
            // Removes every FAQ link to the definition before the definition itself. The linked
            // FAQ entries stay and simply lose this tag.
            List<FAQCategoryInfo> categories = CBO.FillCollection<FAQCategoryInfo>(mProvider.GetAllFAQCategorys());
            categories = categories.FindAll(delegate(FAQCategoryInfo x) { return x.CategoryDefinitionID == objFAQCategoryDefinition.CategoryDefinitionID; });
            categories.ForEach(delegate(FAQCategoryInfo x) { mProvider.DeleteFAQCategory(x.FAQCategoryID); });

            mProvider.DeleteFAQCategoryDefinition(objFAQCategoryDefinition.CategoryDefinitionID);
        }

        /// <summary>
        /// True when at least one link row in any module uses this definition. EditCategory uses
        /// this to block deletes.
        /// </summary>
        public bool IsExsitingRefereceCategory(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
        {
            List<FAQCategoryInfo> categories = CBO.FillCollection<FAQCategoryInfo>(mProvider.GetAllFAQCategorys());
            categories = categories.FindAll(delegate(FAQCategoryInfo x) { return x.CategoryDefinitionID == objFAQCategoryDefinition.CategoryDefinitionID; });

            return categories.Count > 0;
        }

        #endregion FAQCatetory
	}
}
