// Stands in for NetOffice.DAOApi.Enums: the DAO enums the program names, with DAO's values.
namespace NetOffice.DAOApi.Enums
{
    public enum DataTypeEnum
    {
        dbBoolean = 1, dbByte = 2, dbInteger = 3, dbLong = 4, dbCurrency = 5, dbSingle = 6, dbDouble = 7,
        dbDate = 8, dbText = 10, dbLongBinary = 11, dbMemo = 12, dbBigInt = 16, dbNumeric = 19,
        dbDecimal = 20, dbFloat = 21, dbComplexInteger = 103, dbComplexLong = 104, dbComplexSingle = 105,
        dbComplexDouble = 106, dbComplexDecimal = 108
    }

    public enum QueryDefTypeEnum
    {
        dbQSelect = 0, dbQCrosstab = 16, dbQDelete = 32, dbQUpdate = 48, dbQAppend = 64, dbQMakeTable = 80,
        dbQDDL = 96, dbQSQLPassThrough = 112, dbQSetOperation = 128, dbQSPTBulk = 144, dbQCompound = 160,
        dbQProcedure = 224, dbQAction = 240
    }

    /// <summary>
    /// DAO's FieldAttributeEnum has more flags, such as dbFixedField; this stub defines only
    /// dbAutoIncrField.
    /// </summary>
    public enum FieldAttributeEnum
    {
        dbAutoIncrField = 16
    }

    public enum TableDefAttributeEnum
    {
        dbHiddenObject = 1
    }
}
