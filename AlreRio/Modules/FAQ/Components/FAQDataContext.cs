/*
 * Maps three database tables with LINQ to SQL: FAQ entries, category definitions, and a link table
 * whose rows each tie one FAQ to one category definition, so an FAQ can carry many categories and
 * a category many FAQs. The data context hands out a typed table per entity, and queries against
 * them are translated through the attribute mapping shared by every context instance. Each entity
 * raises a changing event before a column value is stored and a changed event after, which is what
 * lets the context record original values for its change tracking. The link entity's two
 * references and the parent collections keep each other in step, so setting either end updates
 * both the object graph and the stored foreign key.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Configuration;
namespace AlreRio.Modules.FAQ.Components
{
	#region Data Context
    [Database(Name="DNNProductionModules")]
    public partial class FAQDataContext : System.Data.Linq.DataContext
    {
		
		/// <summary>
		/// One static mapping source shared by every context instance, so the mapping attributes on
		/// the entity classes are read once and reused rather than rebuilt per context.
		/// </summary>
		static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		#region Extensibility Method Definitions
		/// <summary>
		/// Optional hook for another part of this partial class; if no part implements it, the call
		/// has no effect. Each constructor calls it last, after the base context is set up.
		/// </summary>
		partial void OnCreated();
		#endregion

		/// <summary>
		/// Reads the named connection string from the application configuration; if that entry is
		/// missing the indexer yields null and reading its ConnectionString throws before the base
		/// constructor runs.
		/// </summary>
		public FAQDataContext() : 
				base(ConfigurationManager.ConnectionStrings["DNNProductionModulesConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public FAQDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public FAQDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Lets a caller pass its own mapping source; this parameter hides the static field, so the
		/// shared mapping is not used here.
		/// </summary>
		public FAQDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public FAQDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Each table property calls GetTable on every access; the context returns the same table
		/// for a given entity type, and queries built on it run only when enumerated.
		/// </summary>
		public System.Data.Linq.Table<FAQInfo> FAQInfo
		{
			get
			{
				return this.GetTable<FAQInfo>();
			}
		}
		
		public System.Data.Linq.Table<FAQCategoryInfo> FAQCategoryInfo
		{
			get
			{
				return this.GetTable<FAQCategoryInfo>();
			}
		}
		
		public System.Data.Linq.Table<FAQCategoryDefinitionInfo> FAQCategoryDefinitionInfo
		{
			get
			{
				return this.GetTable<FAQCategoryDefinitionInfo>();
			}
		}
	}
	#endregion
	
	#region Entities
	[Table(Name="dbo.AlreRio_FAQ")]
	public partial class FAQInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance is reused for every changing notification, so raising it
		/// allocates nothing; it names no particular property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _FAQID;
		
		private string _Question;
		
		private string _QuestionRichText;
		
		private string _Answer;
		
		private string _AnswerRichText;
		
		private int _ModuleID;
		
		private System.DateTime _DateTimeStamp;
		
		/// <summary>
		/// Child link rows for this FAQ; the set is given attach and detach callbacks so adding or
		/// removing a row also rewires that row's own reference back to this FAQ.
		/// </summary>
		private EntitySet<FAQCategoryInfo> _AlreRio_FAQCategory;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnFAQIDChanging(long value);
		partial void OnFAQIDChanged();
		partial void OnQuestionChanging(string value);
		partial void OnQuestionChanged();
		partial void OnQuestionRichTextChanging(string value);
		partial void OnQuestionRichTextChanged();
		partial void OnAnswerChanging(string value);
		partial void OnAnswerChanged();
		partial void OnAnswerRichTextChanging(string value);
		partial void OnAnswerRichTextChanged();
		partial void OnModuleIDChanging(int value);
		partial void OnModuleIDChanged();
		partial void OnDateTimeStampChanging(System.DateTime value);
		partial void OnDateTimeStampChanged();
		#endregion
		
		public FAQInfo()
		{
			this._AlreRio_FAQCategory = new EntitySet<FAQCategoryInfo>(new Action<FAQCategoryInfo>(this.attach_AlreRio_FAQCategory), new Action<FAQCategoryInfo>(this.detach_AlreRio_FAQCategory));
			OnCreated();
		}
		
		/// <summary>
		/// Database-generated identity key: it is zero on a new object, and because AutoSync is
		/// OnInsert the value the database assigns is copied back into this field after the row is
		/// inserted.
		/// </summary>
		[Column(Storage="_FAQID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long FAQID
		{
			get
			{
				return this._FAQID;
			}
			set
			{
				// Every column setter follows the same order: it does nothing when the value is
				// unchanged, otherwise it runs the changing hook, raises PropertyChanging before
				// storing so the original value can be captured, stores, then raises
				// PropertyChanged and the changed hook.
				if ((this._FAQID != value))
				{
					this.OnFAQIDChanging(value);
					this.SendPropertyChanging();
					this._FAQID = value;
					this.SendPropertyChanged("FAQID");
					this.OnFAQIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The mapping declares the column non-null with a length limit, but the setter checks
		/// neither; a null or overlong string is only rejected by the database when changes are
		/// submitted.
		/// </summary>
		[Column(Storage="_Question", DbType="NVarChar(1000) NOT NULL", CanBeNull=false)]
		public string Question
		{
			get
			{
				return this._Question;
			}
			set
			{
				if ((this._Question != value))
				{
					this.OnQuestionChanging(value);
					this.SendPropertyChanging();
					this._Question = value;
					this.SendPropertyChanged("Question");
					this.OnQuestionChanged();
				}
			}
		}
		
		[Column(Storage="_QuestionRichText", DbType="NVarChar(1000) NOT NULL", CanBeNull=false)]
		public string QuestionRichText
		{
			get
			{
				return this._QuestionRichText;
			}
			set
			{
				if ((this._QuestionRichText != value))
				{
					this.OnQuestionRichTextChanging(value);
					this.SendPropertyChanging();
					this._QuestionRichText = value;
					this.SendPropertyChanged("QuestionRichText");
					this.OnQuestionRichTextChanged();
				}
			}
		}
		
		/// <summary>
		/// Answer columns allow up to 4000 characters, four times the question limit; again nothing
		/// here enforces it.
		/// </summary>
		[Column(Storage="_Answer", DbType="NVarChar(4000) NOT NULL", CanBeNull=false)]
		public string Answer
		{
			get
			{
				return this._Answer;
			}
			set
			{
				if ((this._Answer != value))
				{
					this.OnAnswerChanging(value);
					this.SendPropertyChanging();
					this._Answer = value;
					this.SendPropertyChanged("Answer");
					this.OnAnswerChanged();
				}
			}
		}
		
		[Column(Storage="_AnswerRichText", DbType="NVarChar(4000) NOT NULL", CanBeNull=false)]
		public string AnswerRichText
		{
			get
			{
				return this._AnswerRichText;
			}
			set
			{
				if ((this._AnswerRichText != value))
				{
					this.OnAnswerRichTextChanging(value);
					this.SendPropertyChanging();
					this._AnswerRichText = value;
					this.SendPropertyChanged("AnswerRichText");
					this.OnAnswerRichTextChanged();
				}
			}
		}
		
		[Column(Storage="_ModuleID", DbType="Int NOT NULL")]
		public int ModuleID
		{
			get
			{
				return this._ModuleID;
			}
			set
			{
				if ((this._ModuleID != value))
				{
					this.OnModuleIDChanging(value);
					this.SendPropertyChanging();
					this._ModuleID = value;
					this.SendPropertyChanged("ModuleID");
					this.OnModuleIDChanged();
				}
			}
		}
		
		[Column(Storage="_DateTimeStamp", DbType="DateTime NOT NULL")]
		public System.DateTime DateTimeStamp
		{
			get
			{
				return this._DateTimeStamp;
			}
			set
			{
				if ((this._DateTimeStamp != value))
				{
					this.OnDateTimeStampChanging(value);
					this.SendPropertyChanging();
					this._DateTimeStamp = value;
					this.SendPropertyChanged("DateTimeStamp");
					this.OnDateTimeStampChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-many side of the FAQ link: this FAQ's FAQID is matched against the FAQID column
		/// of the link table.
		/// </summary>
		[Association(Name="AlreRio_FAQ_AlreRio_FAQCategory", Storage="_AlreRio_FAQCategory", ThisKey="FAQID", OtherKey="FAQID")]
		public EntitySet<FAQCategoryInfo> FAQCategoryInfo
		{
			get
			{
				return this._AlreRio_FAQCategory;
			}
			set
			{
				// Assign replaces the set's contents with the given items, so each removed or
				// added row passes through the detach or attach callback below.
				this._AlreRio_FAQCategory.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the set when a row is added; setting the row's FAQInfo makes the row's
		/// reference and foreign key point at this FAQ, so the two sides agree whichever one was
		/// changed first.
		/// </summary>
		private void attach_AlreRio_FAQCategory(FAQCategoryInfo entity)
		{
			this.SendPropertyChanging();
			entity.FAQInfo = this;
		}
		
		private void detach_AlreRio_FAQCategory(FAQCategoryInfo entity)
		{
			// Called when a row leaves the set; clearing the row's reference also resets its FAQID
			// to zero through the FAQInfo setter.
			this.SendPropertyChanging();
			entity.FAQInfo = null;
		}
	}
	
	[Table(Name="dbo.AlreRio_FAQCategory")]
	public partial class FAQCategoryInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _FAQCategoryID;
		
		private long _FAQID;
		
		private long _CategoryDefinitionID;
		
		private EntityRef<FAQInfo> _AlreRio_FAQ;
		
		private EntityRef<FAQCategoryDefinitionInfo> _AlreRio_FAQCategoryDefinition;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnFAQCategoryIDChanging(long value);
		partial void OnFAQCategoryIDChanged();
		partial void OnFAQIDChanging(long value);
		partial void OnFAQIDChanged();
		partial void OnCategoryDefinitionIDChanging(long value);
		partial void OnCategoryDefinitionIDChanged();
		#endregion
		
		public FAQCategoryInfo()
		{
			// Both references start empty and unassigned, which is what allows the plain foreign
			// key setters below to be used until a reference is set or loaded.
			this._AlreRio_FAQ = default(EntityRef<FAQInfo>);
			this._AlreRio_FAQCategoryDefinition = default(EntityRef<FAQCategoryDefinitionInfo>);
			OnCreated();
		}
		
		/// <summary>
		/// Identity key of the link row, generated by the database and read back on insert like the
		/// FAQ key.
		/// </summary>
		[Column(Storage="_FAQCategoryID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long FAQCategoryID
		{
			get
			{
				return this._FAQCategoryID;
			}
			set
			{
				if ((this._FAQCategoryID != value))
				{
					this.OnFAQCategoryIDChanging(value);
					this.SendPropertyChanging();
					this._FAQCategoryID = value;
					this.SendPropertyChanged("FAQCategoryID");
					this.OnFAQCategoryIDChanged();
				}
			}
		}
		
		[Column(Storage="_FAQID", DbType="BigInt NOT NULL")]
		public long FAQID
		{
			get
			{
				return this._FAQID;
			}
			set
			{
				if ((this._FAQID != value))
				{
					// Once the FAQ reference has been loaded or assigned, the key may only change
					// through the FAQInfo property; changing the raw key here would leave the
					// reference pointing at a different FAQ, so it throws instead.
					if (this._AlreRio_FAQ.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnFAQIDChanging(value);
					this.SendPropertyChanging();
					this._FAQID = value;
					this.SendPropertyChanged("FAQID");
					this.OnFAQIDChanged();
				}
			}
		}
		
		[Column(Storage="_CategoryDefinitionID", DbType="BigInt NOT NULL")]
		public long CategoryDefinitionID
		{
			get
			{
				return this._CategoryDefinitionID;
			}
			set
			{
				if ((this._CategoryDefinitionID != value))
				{
					if (this._AlreRio_FAQCategoryDefinition.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCategoryDefinitionIDChanging(value);
					this.SendPropertyChanging();
					this._CategoryDefinitionID = value;
					this.SendPropertyChanged("CategoryDefinitionID");
					this.OnCategoryDefinitionIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Many-to-one side of the FAQ association; IsForeignKey marks this entity as the one
		/// holding FAQID.
		/// </summary>
		[Association(Name="AlreRio_FAQ_AlreRio_FAQCategory", Storage="_AlreRio_FAQ", ThisKey="FAQID", OtherKey="FAQID", IsForeignKey=true)]
		public FAQInfo FAQInfo
		{
			get
			{
				return this._AlreRio_FAQ.Entity;
			}
			set
			{
				FAQInfo previousValue = this._AlreRio_FAQ.Entity;
				// Runs when the FAQ differs or the reference was never set, so even assigning null
				// to a fresh row marks the reference as assigned and blocks later raw FAQID
				// changes.
				if (((previousValue != value) 
							|| (this._AlreRio_FAQ.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove so that the detach callback,
						// which sets this property to null again, finds the old value already null
						// and the reference assigned, and returns without recursing.
						this._AlreRio_FAQ.Entity = null;
						previousValue.FAQCategoryInfo.Remove(this);
					}
					this._AlreRio_FAQ.Entity = value;
					if ((value != null))
					{
						// Adding to the new FAQ's set keeps its collection in step. For example,
						// assigning an FAQ whose FAQID is 7 copies 7 into this row's key field
						// directly, bypassing the key setter and its exception.
						value.FAQCategoryInfo.Add(this);
						this._FAQID = value.FAQID;
					}
					else
					{
						// With no FAQ the key falls back to zero; since the column is NOT NULL,
						// zero is what would be stored if the row were submitted in this state.
						this._FAQID = default(long);
					}
					this.SendPropertyChanged("FAQInfo");
				}
			}
		}
		
		/// <summary>
		/// Same pattern as the FAQ reference, keyed on CategoryDefinitionID: the previous
		/// definition loses this row, the new one gains it, and the key field follows the new
		/// definition or becomes zero.
		/// </summary>
		[Association(Name="AlreRio_FAQCategoryDefinition_AlreRio_FAQCategory", Storage="_AlreRio_FAQCategoryDefinition", ThisKey="CategoryDefinitionID", OtherKey="CategoryDefinitionID", IsForeignKey=true)]
		public FAQCategoryDefinitionInfo FAQCategoryDefinitionInfo
		{
			get
			{
				return this._AlreRio_FAQCategoryDefinition.Entity;
			}
			set
			{
				FAQCategoryDefinitionInfo previousValue = this._AlreRio_FAQCategoryDefinition.Entity;
				if (((previousValue != value) 
							|| (this._AlreRio_FAQCategoryDefinition.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._AlreRio_FAQCategoryDefinition.Entity = null;
						previousValue.FAQCategoryInfo.Remove(this);
					}
					this._AlreRio_FAQCategoryDefinition.Entity = value;
					if ((value != null))
					{
						value.FAQCategoryInfo.Add(this);
						this._CategoryDefinitionID = value.CategoryDefinitionID;
					}
					else
					{
						this._CategoryDefinitionID = default(long);
					}
					this.SendPropertyChanged("FAQCategoryDefinitionInfo");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The link entity raises the same shared changing args and per-name changed args as the
		/// FAQ entity.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[Table(Name="dbo.AlreRio_FAQCategoryDefinition")]
	public partial class FAQCategoryDefinitionInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _CategoryDefinitionID;
		
		private string _CategoryName;
		
		private EntitySet<FAQCategoryInfo> _AlreRio_FAQCategory;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnCategoryDefinitionIDChanging(long value);
		partial void OnCategoryDefinitionIDChanged();
		partial void OnCategoryNameChanging(string value);
		partial void OnCategoryNameChanged();
		#endregion
		
		public FAQCategoryDefinitionInfo()
		{
			this._AlreRio_FAQCategory = new EntitySet<FAQCategoryInfo>(new Action<FAQCategoryInfo>(this.attach_AlreRio_FAQCategory), new Action<FAQCategoryInfo>(this.detach_AlreRio_FAQCategory));
			OnCreated();
		}
		
		/// <summary>
		/// Identity key of a category definition; link rows copy it into their CategoryDefinitionID
		/// when this definition is assigned to them.
		/// </summary>
		[Column(Storage="_CategoryDefinitionID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long CategoryDefinitionID
		{
			get
			{
				return this._CategoryDefinitionID;
			}
			set
			{
				if ((this._CategoryDefinitionID != value))
				{
					this.OnCategoryDefinitionIDChanging(value);
					this.SendPropertyChanging();
					this._CategoryDefinitionID = value;
					this.SendPropertyChanged("CategoryDefinitionID");
					this.OnCategoryDefinitionIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Category names are mapped as non-null with a 50 character limit, checked only by the
		/// database.
		/// </summary>
		[Column(Storage="_CategoryName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string CategoryName
		{
			get
			{
				return this._CategoryName;
			}
			set
			{
				if ((this._CategoryName != value))
				{
					this.OnCategoryNameChanging(value);
					this.SendPropertyChanging();
					this._CategoryName = value;
					this.SendPropertyChanged("CategoryName");
					this.OnCategoryNameChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-many side of the category association: the link rows whose CategoryDefinitionID
		/// equals this definition's key.
		/// </summary>
		[Association(Name="AlreRio_FAQCategoryDefinition_AlreRio_FAQCategory", Storage="_AlreRio_FAQCategory", ThisKey="CategoryDefinitionID", OtherKey="CategoryDefinitionID")]
		public EntitySet<FAQCategoryInfo> FAQCategoryInfo
		{
			get
			{
				return this._AlreRio_FAQCategory;
			}
			set
			{
				this._AlreRio_FAQCategory.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Mirrors the FAQ attach callback: adding a link row here points that row at this
		/// definition and copies its key.
		/// </summary>
		private void attach_AlreRio_FAQCategory(FAQCategoryInfo entity)
		{
			this.SendPropertyChanging();
			entity.FAQCategoryDefinitionInfo = this;
		}
		
		private void detach_AlreRio_FAQCategory(FAQCategoryInfo entity)
		{
			this.SendPropertyChanging();
			// Clearing the row's definition reference resets its CategoryDefinitionID to zero.
			entity.FAQCategoryDefinitionInfo = null;
		}
    }
	#endregion
}
