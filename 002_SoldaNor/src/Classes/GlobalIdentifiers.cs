namespace SoldaNor
{
    /// <summary>
    /// Names the program keeps in a database: the database ID's row and the hidden properties
    /// table, and the query properties. StringValueAttribute.GetStringValue reads each name.
    /// </summary>
    public enum GlobalIdentifiers
    {
        [StringValue("SoldaNorDatabaseID")]
        DATABASE_ID,

        [StringValue("USysSoldaNorProperties")]
        PROPERTIES_TABLE,

        /// <summary>
        /// The editor's full text of a query, comments and layout included.
        /// </summary>
        [StringValue(PropertyConsts.PROPERTY_FULLTEXT)]
        QUERY_FULLTEXT,

        /// <summary>
        /// Patch from the engine's SQL to the full text.
        /// </summary>
        [StringValue(PropertyConsts.PROPERTY_PATCH)]
        QUERY_PATCH,

        /// <summary>
        /// DAO's Description property.
        /// </summary>
        [StringValue("Description")]
        DESCRIPTION
    }
}
