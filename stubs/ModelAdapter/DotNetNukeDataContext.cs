// Stand-in of BrandonHaynes.ModelAdapter's DotNetNukeDataContext: a plain LINQ to SQL DataContext
// with the two constructors the Glossary module calls.
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BrandonHaynes.ModelAdapter
{
    public class DotNetNukeDataContext : DataContext
    {
        public DotNetNukeDataContext(string connection, MappingSource mapping)
            : base(connection, mapping)
        {
        }

        public DotNetNukeDataContext(IDbConnection connection, MappingSource mapping)
            : base(connection, mapping)
        {
        }
    }
}
