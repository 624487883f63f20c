namespace AlreRio.Modules.Glossary.Components
{
	/// <summary>
	/// Links a glossary to a category definition through its own identifier.
	/// </summary>
	public class GlossaryCategoryInfo
	{
		#region Private Members

		protected long _glossaryCategoryID;
		protected long _glossaryID;
		protected long _glossaryCategoryDefinitionID;

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves every identifier at zero, so an unfilled instance carries zero for all three.
		/// </summary>
		public GlossaryCategoryInfo()
		{
			//Explicit Empty Constructor
		}

		/// <summary>
		/// Arguments are taken in the same order as the properties, with no checks on their values.
		/// </summary>
		public GlossaryCategoryInfo(long glossaryCategoryID, long glossaryID, long glossaryCategoryDefinitionID)
		{
			this.GlossaryCategoryID = glossaryCategoryID;
			this.GlossaryID = glossaryID;
			this.GlossaryCategoryDefinitionID = glossaryCategoryDefinitionID;
		}

		#endregion

		#region Public Properties

		public long GlossaryCategoryID
		{
			get { return _glossaryCategoryID; }
			set { _glossaryCategoryID = value; }
		}

		public long GlossaryID
		{
			get { return _glossaryID; }
			set { _glossaryID = value; }
		}

		public long GlossaryCategoryDefinitionID
		{
			get { return _glossaryCategoryDefinitionID; }
			set { _glossaryCategoryDefinitionID = value; }
		}

		#endregion
	}
}
