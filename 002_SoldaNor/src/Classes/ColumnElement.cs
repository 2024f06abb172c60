/*
 * A column shown under a table or query, made by the column factory from a field name when its
 * container loads its columns. Filter patterns match its name ignoring case, and it sorts by name
 * in the current culture.
 */
using System;
using System.Text.RegularExpressions;

namespace SoldaNor.Classes
{
    /// <summary>
    /// A column of a table or query.
    /// </summary>
    public class ColumnElement : IDatabaseElement
    {
        public ColumnElement(DatabaseProxy proxy, string name)
        {
            Proxy = proxy;
            Name = name;
        }

        public string Name { get; set; }

        public DatabaseElementType ElementType
        {
            get { return DatabaseElementType.Column; }
        }

        public DatabaseProxy Proxy { get; set; }

        public bool NameRegexTest(string pattern)
        {
            return Regex.IsMatch(Name, pattern, RegexOptions.IgnoreCase);
        }

        public int CompareTo(object obj)
        {
            // obj must be an IDatabaseElement, or the cast throws.
            return string.Compare(Name, ((IDatabaseElement)obj).Name, StringComparison.CurrentCulture);
        }
    }
}
