namespace AlreRio.Modules.FAQ.Components
{
    public class FAQCategoryDefinitionInfo
    {
        public FAQCategoryDefinitionInfo()
        { 
        }

        public FAQCategoryDefinitionInfo(long categoryDefinitionID, string categoryName)
        {
            _categoryDefinitionID = categoryDefinitionID;
            _categoryName = categoryName;
        }

        private long _categoryDefinitionID;

        public long CategoryDefinitionID
        {
            get{ return _categoryDefinitionID;}
            set{ _categoryDefinitionID = value;}
        }

        /// <summary>
        /// Starts empty rather than null so a default-constructed definition has a usable name.
        /// </summary>
        private string _categoryName = string.Empty;

        public string CategoryName
        {
            get{ return _categoryName;}
            set{_categoryName = value;}
        }
    }
}
