using AlreRio.Common;

namespace AlreRio.Modules.FAQ.Components
{
    /// <summary>
    /// The constructor half of the FAQ data provider; the data operations are declared in the other part.
    /// </summary>
    public abstract partial class DataProvider : TransDataProvider
    {
        #region Constructors
        protected DataProvider()
        {
        }
        #endregion
    }
}
