#region Imports

using System;
using DotNetNuke.Services.Search;
using System.Collections.Generic;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using Exceptions=DotNetNuke.Services.Exceptions.Exceptions;

#endregion

namespace AlreRio.Modules.FAQ.Components
{
	/// <summary>
	/// Passes entries and category definitions through to DataManager. Only CreateFAQ adds anything
	/// of its own.
	/// </summary>
	public class FAQController
	{
        
		#region  Private Members
		
		/// <summary>
		/// The image path is relative, so it resolves against the page URL.
		/// </summary>
		public const string HeaderTemplate = 
                "<div class='bgimage' style='background-image: url(../DesktopModules/AlreRio/FAQ/images/faq.jpg);'>" +
                "<h1 class='hdrtext2'>FAQ</h1></div>";
        public const string FooterTemplate = "";
		private readonly DataManager _mgr = new DataManager();
		#endregion
		
		#region  Public Methods
		
		//FAQ Member Functions
		public void CreateFAQ(FAQInfo objFAQ)
		{
			// Stamped once, at creation, with local server time. UpdateFAQ never changes it.
			objFAQ.DateTimeStamp = DateTime.Now;
			_mgr.CreateFAQ(objFAQ);
		}
		
		public void DeleteFAQ(FAQInfo objFAQ)
		{
			_mgr.DeleteFAQ(objFAQ);
		}
		
		public void UpdateFAQ(FAQInfo objFAQ)
		{
			_mgr.UpdateFAQ(objFAQ);
		}
		
		public FAQInfo GetFAQ(long FAQID, int moduleID)
		{
			return _mgr.GetFAQ(FAQID, moduleID);
		}
		
		public List<FAQInfo> SearchFAQ(string filter, int moduleID)
		{
			return _mgr.SearchFAQ(filter, moduleID);
		}
		
		public List<FAQInfo> SearchFAQByFilter(string filter, long categoryID, int moduleID)
		{
			return _mgr.SearchFAQByFilter(filter, categoryID, moduleID);		
		}
		
		public List<FAQInfo> SearchFAQByCatetory(long categoryID, int moduleID)
		{
			return _mgr.SearchFAQByCatetory(categoryID, moduleID);		
		}
		
		//FAQCategoryDefinition Member Functions
		public List<FAQCategoryDefinitionInfo> GetAllFAQCategoryDefinitions()
		{
			return _mgr.GetAllFAQCategoryDefinitions();
		}
		
		public FAQCategoryDefinitionInfo GetFAQCategoryDefinition(long CategoryDefinitionID)
		{
			// Loads every definition and searches in memory. Returns null when no id matches.
			return GetAllFAQCategoryDefinitions().Find(x => (x.CategoryDefinitionID == CategoryDefinitionID));
		}
		
		public void CreateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
		{
			_mgr.CreateFAQCategoryDefinition(objFAQCategoryDefinition);
		}
		
		public void UpdateFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
		{
			_mgr.UpdateFAQCategoryDefinition(objFAQCategoryDefinition);
		}
		
		public void DeleteFAQCategoryDefinition(FAQCategoryDefinitionInfo objFAQCategoryDefinition)
		{
			_mgr.DeleteFAQCategoryDefinition(objFAQCategoryDefinition);
		}
		#endregion
		
	}
}
