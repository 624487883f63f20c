using AlreRio.Common;

namespace AlreRio.Modules.FAQ.Components
{
    /// <summary>
    /// Abstract and empty, so every data operation comes from TransDataProvider.
    /// </summary>
    public abstract class DataProvider : TransDataProvider
    {
        #region Constructors
        protected DataProvider()
        {
        }
        #endregion
    }
}
