/*
 * Maps one row of the AlreRio_GlossaryCategory table for LINQ to SQL, pairing a glossary entry
 * (GlossaryID) with a category definition (GlossaryCategoryDefinitionID). A DataContext fills the
 * protected fields through the Storage names in the Column attributes. The association reaches the
 * related GlossaryInfo through the EntityRef field.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace AlreRio.Modules.Glossary.Components
{
	[Table(Name = "dbo.AlreRio_GlossaryCategory")]
	public class GlossaryCategoryInfo
	{
		#region Private Members

		protected long _glossaryCategoryID;
		protected long _glossaryID;
		protected long _glossaryCategoryDefinitionID;
		/// <summary>
		/// Holds the related GlossaryInfo, found by matching this row's GlossaryID to the other
		/// entity's GlossaryID.
		/// </summary>
		private EntityRef<GlossaryInfo> _glossaryInfo;

		#endregion

		#region Constructors

		public GlossaryCategoryInfo()
		{
			//Explicit Empty Constructor
		}

		public GlossaryCategoryInfo(long glossaryCategoryID, long glossaryID, long glossaryCategoryDefinitionID)
		{
			// For a row that is then inserted, the ID given here is replaced by the database
			// value, because the key column is an identity with AutoSync.OnInsert.
			this.GlossaryCategoryID = glossaryCategoryID;
			this.GlossaryID = glossaryID;
			this.GlossaryCategoryDefinitionID = glossaryCategoryDefinitionID;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// IsDbGenerated lets the database assign this key, and AutoSync.OnInsert copies the
		/// generated value back into _glossaryCategoryID once the insert is submitted.
		/// </summary>
		[Column(Storage = "_glossaryCategoryID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		public long GlossaryCategoryID
		{
			get { return _glossaryCategoryID; }
			set { _glossaryCategoryID = value; }
		}

		[Column(Storage = "_glossaryID", DbType = "BigInt NOT NULL")]
		public long GlossaryID
		{
			get { return _glossaryID; }
			set { _glossaryID = value; }
		}

		[Column(Storage = "_glossaryCategoryDefinitionID", DbType = "BigInt NOT NULL")]
		public long GlossaryCategoryDefinitionID
		{
			get { return _glossaryCategoryDefinitionID; }
			set { _glossaryCategoryDefinitionID = value; }
		}

		/// <summary>
		/// The term this link belongs to, loaded on first use.
		/// </summary>
		[Association(Storage = "_glossaryInfo", ThisKey = "GlossaryID", OtherKey = "GlossaryID", IsForeignKey = true)]
		public GlossaryInfo GlossaryInfo
		{
			get { return _glossaryInfo.Entity; }
			set { _glossaryInfo.Entity = value; }
		}

		#endregion
	}
}
