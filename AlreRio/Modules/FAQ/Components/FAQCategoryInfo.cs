/*
 * Adds a constructor to the partial FAQCategoryInfo that chains to the parameterless one and then
 * sets the link's three identifiers.
 */
namespace AlreRio.Modules.FAQ.Components
{

    public partial class FAQCategoryInfo
    {
        #region Constructors
        public FAQCategoryInfo(long fAQCategoryID, long fAQID, long categoryDefinitionID) : this()
        {
            FAQCategoryID = fAQCategoryID;
            FAQID = fAQID;
            CategoryDefinitionID = categoryDefinitionID;
        }
        #endregion

    }
}
