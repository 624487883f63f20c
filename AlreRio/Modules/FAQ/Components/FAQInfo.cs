/*
 * Adds two members to the FAQ entity: a constructor that sets every field, and the list of
 * category definitions the entry is tagged with. DataManager fills that list in GetFAQ and reads
 * it when rebuilding links.
 */
using System;
using System.Collections.Generic;

namespace AlreRio.Modules.FAQ.Components
{
	public partial class FAQInfo
	{
        #region 建構函式
        public FAQInfo(long FAQID, string question, string questionRichText, string answer, string answerRichText, List<FAQCategoryDefinitionInfo> categories, int moduleID, DateTime dateTimeStamp) : this()
		{
			this.FAQID = FAQID;
			Question = question;
            QuestionRichText = questionRichText;
			Answer = answer;
			AnswerRichText = answerRichText;
            // Passing null replaces the default empty list. DataManager treats that as having no
            // categories.
            Categories = categories;
			ModuleID = moduleID;
			DateTimeStamp = dateTimeStamp;
		}
        #endregion 建構函式

        /// <summary>
        /// Starts empty so a new entry has no links rather than a null list.
        /// </summary>
        private List<FAQCategoryDefinitionInfo> mCategories = new List<FAQCategoryDefinitionInfo>();


        #region 公開屬性
        public List<FAQCategoryDefinitionInfo> Categories
        {
            get { return mCategories; }
            set { mCategories = value; }
        }

        #endregion 公開屬性
    }
}
