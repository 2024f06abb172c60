namespace SoldaNor.Classes
{
    /// <summary>
    /// Kinds of table: Normal is local, the named kinds are linked through that driver (the start
    /// of Connect), Linked is any other linked table. Unknown is not told apart from the rest.
    /// </summary>
    public enum TableType
    {
        Normal,
        Linked,
        ODBC,
        dBASE,
        Excel,
        Exchange,
        HTML,
        Lotus,
        Paradox,
        Text,
        Unknown
    }
}
