/*
 * Adds a constructor that builds a category from its ID and name, after running the parameterless
 * constructor.
 */
namespace AlreRio.Modules.FAQ.Components
{
    public partial class FAQCategoryDefinitionInfo
    {
        /// <summary>
        /// The chained this() runs first, so these two assignments override anything it sets.
        /// </summary>
        public FAQCategoryDefinitionInfo(long categoryDefinitionID, string categoryName) : this()
        {
            CategoryDefinitionID = categoryDefinitionID;
            CategoryName = categoryName;
        }
    }
}
