namespace AlreRio.Modules.FAQ.Components
{

    /// <summary>
    /// One link row tying a FAQ to a category definition by their IDs. The parameterless
    /// constructor leaves all three IDs at zero.
    /// </summary>
    public class FAQCategoryInfo
    {
        #region Private Members
        private long _fAQCategoryID;

        private long _fAQID;

        private long _categoryDefinitionID;

        #endregion

        #region Constructors
        public FAQCategoryInfo()
        {

        }

        public FAQCategoryInfo(long fAQCategoryID, long fAQID, long categoryDefinitionID)
        {
            _fAQCategoryID = fAQCategoryID;
            _fAQID = fAQID;
            _categoryDefinitionID = categoryDefinitionID;
        }
        #endregion

        #region Public Properties

        public long FAQCategoryID
        {
            get { return _fAQCategoryID; }
            set { _fAQCategoryID = value; }
        }

        public long FAQID
        {
            get { return _fAQID; }
            set { _fAQID = value; }
        }

        public long CategoryDefinitionID
        {
            get { return _categoryDefinitionID; }
            set { _categoryDefinitionID = value; }
        }
        #endregion

    }
}
