namespace SoldaNor
{
    /// <summary>
    /// This enum lists the different database element types. This type poses the question: Why do we have an "element type" separate from
    /// the C# type id? For the same reason then it's not a simple inheritance hierarchy to capture context. One database element is subtly
    /// different from another depending on how it was obtained and if we want to perform more than just identification of various
    /// functions a given element type concept can have.
    /// </summary>
    public enum DatabaseElementType
    {
        /// <summary>
        /// None is listed first, so it is the value zero and the default for any unset element
        /// type.
        /// </summary>
        None,
        Database,
        Table,
        Column,
        Query
    }
    /// <summary>
    /// Every element must implement CompareTo, so lists of elements can be sorted.
    /// </summary>
    public interface IDatabaseElement : System.IComparable
    {
        string Name { get; set; }
        DatabaseElementType ElementType { get; }
        bool NameRegexTest(string pattern);
        DatabaseProxy Proxy { get; set;}
    }
}
