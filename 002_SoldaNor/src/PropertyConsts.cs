namespace SoldaNor
{
    /// <summary>
    /// Holds constants for valid querydef properties.
    /// </summary>
    public class PropertyConsts
    {
        /// <summary>
        /// Property name for a stored patch value that may be used to patch query SQL when opening a query.  This will update
        /// the SQL if the query was changed externally by a custom datasheet.
        /// </summary>
        public const string PROPERTY_PATCH = "43AB96126DFC4C47A8204007097D4376";

        /// <summary>
        /// Property name for a stored string value of the FullText flag for a given query.
        /// </summary>
        public const string PROPERTY_FULLTEXT = "8E709FA5B9FA4610A95548ADF62B5529";

    }
}
