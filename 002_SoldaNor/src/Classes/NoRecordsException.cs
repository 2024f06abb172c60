using System;

namespace SoldaNor.Classes
{
    /// <summary>
    /// Raised after running a query that returns no records.
    /// </summary>
    public class NoRecordsException : Exception
    {
        public NoRecordsException(string message) : base(message)
        {
        }
    }
}
