/*
 * Maps one row of dbo.AlreRio_GlossaryCategoryDefinition for LINQ to SQL: a database-generated
 * key, a required name, and the GlossaryCategoryInfo rows joined on GlossaryCategoryDefinitionID.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace AlreRio.Modules.Glossary.Components
{
	/// <summary>
	/// A category that terms can be filed under; its links to terms are GlossaryCategories.
	/// </summary>
	[Table(Name = "dbo.AlreRio_GlossaryCategoryDefinition")]
	public class GlossaryCategoryDefinitionInfo
	{
		#region Private Members

		protected long _glossaryCategoryDefinitionID;
		protected string _categoryName = string.Empty;
		private EntitySet<GlossaryCategoryInfo> _glossaryCategories = new EntitySet<GlossaryCategoryInfo>();

		#endregion

		#region Public Properties

		/// <summary>
		/// The database assigns the identity, and AutoSync.OnInsert writes it back into the field
		/// after the insert is submitted.
		/// </summary>
		[Column(Storage = "_glossaryCategoryDefinitionID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		public long GlossaryCategoryDefinitionID
		{
			get { return _glossaryCategoryDefinitionID; }
			set { _glossaryCategoryDefinitionID = value; }
		}

		[Column(Storage = "_categoryName", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string CategoryName
		{
			get { return _categoryName; }
			set { _categoryName = value; }
		}

		[Association(Storage = "_glossaryCategories", ThisKey = "GlossaryCategoryDefinitionID", OtherKey = "GlossaryCategoryDefinitionID")]
		public EntitySet<GlossaryCategoryInfo> GlossaryCategories
		{
			get { return _glossaryCategories; }
			// Assign copies the given rows into the existing set instead of replacing it, so the
			// field that LINQ to SQL tracks stays the same object.
			set { _glossaryCategories.Assign(value); }
		}

		#endregion
	}
}
