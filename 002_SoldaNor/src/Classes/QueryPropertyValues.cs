using SoldaNor.Interfaces;

namespace SoldaNor
{
    /// <summary>
    /// A query's extra properties. A new query returns records until told otherwise.
    /// </summary>
    public class QueryPropertyValues : IQueryPropertyValues
    {
        public string Description { get; set; }

        public string ODBCConnectString { get; set; }

        public bool ODBCReturnsRecords { get; set; } = true;
    }
}
