/*
 * Exposes three glossary tables as LINQ-queryable properties on a data context whose
 * entity-to-table mapping comes from attributes. Constructors take a connection string or
 * connection, or fall back to a named configuration entry.
 */
using System.Configuration;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using BrandonHaynes.ModelAdapter;

namespace AlreRio.Modules.Glossary.Components
{
    /// <summary>
    /// LINQ data context for the glossary tables
    /// </summary>
    [Database(Name = "DNNProductionModules")]
    public class AlreRioDataContext : DotNetNukeDataContext
    {
        /// <summary>
        /// Built once and shared by every instance that doesn't pass its own mapping source.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// If the configuration has no entry under this name, the indexer returns null and reading
        /// ConnectionString throws NullReferenceException.
        /// </summary>
        public AlreRioDataContext()
            : base(ConfigurationManager.ConnectionStrings["DNNProductionModulesConnectionString"].ConnectionString, mappingSource)
        {
        }

        public AlreRioDataContext(string connection)
            : base(connection, mappingSource)
        {
        }

        public AlreRioDataContext(IDbConnection connection)
            : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// The parameter hides the static field here, so the caller's mapping source is the one
        /// used.
        /// </summary>
        public AlreRioDataContext(string connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        public AlreRioDataContext(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        public Table<GlossaryInfo> GlossaryInfos
        {
            // Queries built on this table run only when enumerated.
            get { return GetTable<GlossaryInfo>(); }
        }

        public Table<GlossaryCategoryInfo> GlossaryCategories
        {
            get { return GetTable<GlossaryCategoryInfo>(); }
        }

        public Table<GlossaryCategoryDefinitionInfo> GlossaryCategoryDefinitions
        {
            get { return GetTable<GlossaryCategoryDefinitionInfo>(); }
        }
    }
}
