using BrandonHaynes.ModelAdapter;
using DotNetNuke.Framework;
using DotNetNuke.Instrumentation;

namespace AlreRio.Modules.Glossary.Components
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// The Data Layer is the Base Abstract Class for any DNN Module refering to the DataProvider.
    /// 
    /// ClassName: DataProvider (Data Access Layer)
    /// </summary>
    /// -----------------------------------------------------------------------------
	public abstract class DataProvider
	{
		#region constructor
		/// <summary>
		/// Declares no members, so a subclass gains only the base type from it.
		/// </summary>
		protected DataProvider()	// only used by sub-classes
		{

		}
		#endregion
	}
}
