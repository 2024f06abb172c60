/*
 * Models one table for the Tables tree. Its kind is worked out from Connect each time TableType is
 * read. Its columns are read from the DAO table definition only when LoadColumns is called. That
 * call replaces the column list, marks it loaded and raises Replace in the proxy's filtered table
 * list, so the tree reads the new children. Matching and ordering by name let the filter and the
 * sort treat tables like the other elements.
 */
using NetOffice.DAOApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SoldaNor.Classes
{
    /// <summary>
    /// A table in the Tables tree. Connect is set from MSysObjects and tells its TableType.
    /// </summary>
    public class TableElement : IDatabaseElement, IColumnContainer
    {
        /// <summary>
        /// Linked kinds told apart by the start of Connect.
        /// </summary>
        private static readonly TableType[] _ConnectTypes = { TableType.ODBC, TableType.dBASE, TableType.Excel, TableType.Exchange,
            TableType.HTML, TableType.Lotus, TableType.Paradox, TableType.Text };
        private readonly IColumnElementFactory _ColumnElementFactory;
        private List<ColumnElement> _Columns = new List<ColumnElement>();

        public TableElement(DatabaseProxy proxy, string name, IColumnElementFactory columnElementFactory)
        {
            Proxy = proxy;
            Name = name;
            _ColumnElementFactory = columnElementFactory;
        }

        public string Name { get; set; }

        public DatabaseElementType ElementType
        {
            get { return DatabaseElementType.Table; }
        }

        public DatabaseProxy Proxy { get; set; }

        public string Connect { get; set; }

        public TableType TableType
        {
            get
            {
                if (string.IsNullOrEmpty(Connect))
                    return TableType.Normal;
                // Each kind's enum name is compared with the start of Connect, ignoring case:
                // "ODBC;DSN=x" gives ODBC and "excel 8.0;" gives Excel.
                foreach (TableType type in _ConnectTypes)
                {
                    if (Connect.StartsWith(type.ToString(), StringComparison.OrdinalIgnoreCase))
                        return type;
                }
                // A non-empty Connect that starts with none of the listed names, such as one
                // beginning ";DATABASE=", counts as Linked.
                return TableType.Linked;
            }
        }

        public IEnumerable<ColumnElement> Columns
        {
            get { return _Columns; }
        }

        public bool ColumnsLoaded { get; private set; }

        /// <summary>
        /// Reads the table's fields, then raises Replace in the table list so the tree shows them.
        /// </summary>
        public void LoadColumns()
        {
            using (TableDef tableDef = Proxy.Database.TableDefs[Name])
            {
                // The list is replaced, not added to, so loading again shows the table's current
                // fields without duplicates.
                _Columns = tableDef.Fields.Cast<Field>().Select(field => _ColumnElementFactory.Create(Proxy, field.Name)).ToList();
            }
            ColumnsLoaded = true;
            Proxy.FilteredTables.Replace(this);
        }

        public bool NameRegexTest(string pattern)
        {
            return Regex.IsMatch(Name, pattern, RegexOptions.IgnoreCase);
        }

        public int CompareTo(object obj)
        {
            return string.Compare(Name, ((IDatabaseElement)obj).Name, StringComparison.CurrentCulture);
        }
    }
}
