namespace SoldaNor
{
    /// <summary>
    /// Kinds of saved query, as the query tree shows them. The values are DAO's query types;
    /// NORMAL is a type DAO does not name, PASSTHROUGHNORETURN a pass-through query that returns
    /// no records.
    /// </summary>
    public enum QueryType
    {
        NORMAL = -1,
        PASSTHROUGHNORETURN = -2,
        SELECT = 0,
        CROSSTAB = 16,
        DELETE = 32,
        UPDATE = 48,
        APPEND = 64,
        MAKE = 80,
        DDL = 96,
        PASSTHROUGH = 112,
        SETOPERATION = 128,
        SPTBULK = 144,
        COMPOUND = 160,
        PROCEDURE = 224,
        ACTION = 240
    }
}
