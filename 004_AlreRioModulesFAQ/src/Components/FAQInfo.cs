using System;
using System.Collections.Generic;
using DotNetNuke;
using DotNetNuke.Framework;

namespace AlreRio.Modules.FAQ.Components
{
	/// <summary>
	/// Snapshot of one FAQ row; DateTimeStamp is the version checked by DataManager, so it must be
	/// kept from the read through to the update or delete.
	/// </summary>
	public class FAQInfo
	{
        #region 建構函式
		public FAQInfo()
		{
		}

        public FAQInfo(long FAQID, string question, string questionRichText, string answer, string answerRichText, List<FAQCategoryDefinitionInfo> categories, int moduleID, DateTime dateTimeStamp)
		{
			mFAQID = FAQID;
			mQuestion = question;
            mQuestionRichText = questionRichText;
			mAnswer = answer;
			mAnswerRichText = answerRichText;
            mCategories = categories;
			mModuleID = moduleID;
			mDateTimeStamp = dateTimeStamp;
		}
        #endregion 建構函式

        private long mFAQID;
        private string mQuestion;
        private string mQuestionRichText;
        private string mAnswer;
        private string mAnswerRichText;
        /// <summary>
        /// Starts as an empty list, so a new FAQ saves with no categories unless some are added;
        /// the setter still accepts null.
        /// </summary>
        private List<FAQCategoryDefinitionInfo> mCategories = new List<FAQCategoryDefinitionInfo>();
		private int mModuleID;
		private DateTime mDateTimeStamp;


        #region 公開屬性
        public long FAQID
        {
            get{ return mFAQID; }
            set{ mFAQID = value;}
        }

        public string Question
        {
            get{ return mQuestion; }
            set{ mQuestion = value;}
        }

        public string QuestionRichText
        {
            get{ return mQuestionRichText; }
            set{ mQuestionRichText = value;}
        }

        public string Answer
        {
            get{ return mAnswer; }
            set{ mAnswer = value;}
        }

        public string AnswerRichText
        {
            get{ return mAnswerRichText; }
            set{ mAnswerRichText = value;}
        }

        public int ModuleID
        {
            get{ return mModuleID; }
            set{ mModuleID = value;}
        }
		
        /// <summary>
        /// Must hold the value read from storage; any other value makes update and delete fail with
        /// the concurrency error.
        /// </summary>
        public DateTime DateTimeStamp
		{
			get{ return mDateTimeStamp; }
			set{ mDateTimeStamp = value;}
		}

        public List<FAQCategoryDefinitionInfo> Categories
        {
            get { return mCategories; }
            set { mCategories = value; }
        }

        #endregion 公開屬性
    }
}
