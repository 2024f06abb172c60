namespace SoldaNor.Interfaces
{
    /// <summary>
    /// dictionary containing extended properties and values not normally saved along with the query definition
    /// </summary>
    public interface IQueryPropertyValues
    {
        /// <summary>
        /// A string description of the SQL statment
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// if the ODBC query the SQL is bound to uses a custom ODBC connection string it is saved here.
        /// Values for the connection string are the same as any other client server ODBC connection
        /// except the string must end with an open parenthesis "(". All queries meant to run as ODBC queries
        /// must only use Jet / ACE compatible SQL such as what comes from the LocalTables script.
        /// </summary>
        string ODBCConnectString { get; set; }

        /// <summary>
        /// ODBC Queries may or may not return records, setup a flag so we know if Access should try to return 
        /// a recordset when it executes the SQL. Most insert update and delete queries will use False while
        /// select queries will use True
        /// </summary>
        bool ODBCReturnsRecords { get; set; }
    }
}
