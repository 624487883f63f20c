using System.Data;
using BrandonHaynes.ModelAdapter;
using DotNetNuke.Framework;

namespace AlreRio.Modules.Glossary.Components
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// The Data Layer is the Base Abstract Class for any DNN Module refering to the DataProvider.
    /// 
    /// ClassName: DataProvider (Data Access Layer)
    /// </summary>
    /// -----------------------------------------------------------------------------
	public abstract class DataProvider : AlreRio.Common.TransDataProvider
	{
		#region Shared/Static Methods

		private static DataProvider objProvider = null;

		/// <summary>
		/// The configured provider class (SqlDataProvider) is created once per application domain.
		/// </summary>
		static DataProvider()
		{
			objProvider = (DataProvider)Reflection.CreateObject("data", "AlreRio.Modules.Glossary.Components", "");
		}

		public static DataProvider Instance()
		{
			return objProvider;
		}

		#endregion

		#region constructor
		/// <summary>
		/// A subclass sets the connection that this provider opens, closes and runs transactions on.
		/// </summary>
		protected DataProvider()	// only used by sub-classes
		{

		}
		#endregion

		/// <summary>
		/// The connection and its open transaction, for DataManager's data context.
		/// </summary>
		internal IDbConnection Connection
		{
			get { return DataConnection; }
		}

		internal IDbTransaction Transaction
		{
			get { return DataTransaction; }
		}
	}
}
