using NetOffice.DAOApi;
using SoldaNor.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SoldaNor.Classes
{
    /// <summary>
    /// A saved query in the Queries tree. The engine holds its SQL without comments; the editor's
    /// full text is kept in the query's properties, as it is and as a patch from the engine's SQL,
    /// so a change made to the query outside the editor can be found.
    /// </summary>
    public class QueryElement : IDatabaseElement, IColumnContainer
    {
        private readonly IColumnElementFactory _ColumnElementFactory;
        private string _Name;
        private List<ColumnElement> _Columns = new List<ColumnElement>();

        public QueryElement(DatabaseProxy proxy, string name, IColumnElementFactory columnElementFactory)
        {
            Proxy = proxy;
            _Name = name;
            _ColumnElementFactory = columnElementFactory;
        }

        /// <summary>
        /// Setting it renames the saved query; a taken name raises COMException.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                using (QueryDef queryDef = OpenQueryDef())
                {
                    queryDef.Name = value;
                }
                _Name = value;
            }
        }

        public DatabaseElementType ElementType
        {
            get { return DatabaseElementType.Query; }
        }

        public DatabaseProxy Proxy { get; set; }

        public string Connect { get; set; }

        public int Flags { get; set; }

        /// <summary>
        /// Read from the saved query's type, Connect and ReturnsRecords.
        /// </summary>
        public QueryType QueryType
        {
            get
            {
                using (QueryDef queryDef = OpenQueryDef())
                {
                    QueryType type = Enum.IsDefined(typeof(QueryType), (int)queryDef.Type) ? (QueryType)queryDef.Type : QueryType.NORMAL;
                    return type == QueryType.PASSTHROUGH && !queryDef.ReturnsRecords ? QueryType.PASSTHROUGHNORETURN : type;
                }
            }
        }

        public IEnumerable<ColumnElement> Columns
        {
            get { return _Columns; }
        }

        public bool ColumnsLoaded { get; private set; }

        /// <summary>
        /// Reads the columns the query returns, then raises Replace in the query list so the tree
        /// shows them.
        /// </summary>
        public void LoadColumns()
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                _Columns = queryDef.Fields.Cast<Field>().Select(field => _ColumnElementFactory.Create(Proxy, field.Name)).ToList();
            }
            ColumnsLoaded = true;
            Proxy.FilteredQueryNames.Replace(this);
        }

        /// <summary>
        /// The SQL the engine holds.
        /// </summary>
        public string GetQueryBaseSQL()
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                return queryDef.SQL;
            }
        }

        /// <summary>
        /// The editor's full text; the engine's SQL for a query the editor never saved.
        /// </summary>
        public string GetQueryFullTextSQL()
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                return HelperMethods.GetProperty<string>(Proxy, queryDef, GlobalIdentifiers.QUERY_FULLTEXT) ?? queryDef.SQL;
            }
        }

        /// <summary>
        /// The engine's SQL with the saved patch applied: the full text's comments and layout
        /// carried onto the SQL as it is now, also after a change outside the editor.
        /// </summary>
        public string GetQueryPatchedSQL()
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                return HelperMethods.PatchText(queryDef.SQL, HelperMethods.GetProperty<string>(Proxy, queryDef, GlobalIdentifiers.QUERY_PATCH));
            }
        }

        /// <summary>
        /// True when the engine's SQL no longer matches the full text, as after a change outside the
        /// editor. sql is the text to edit: the full text, or when edited outside the patched SQL.
        /// </summary>
        public bool EditedExternally(out string sql)
        {
            sql = GetQueryFullTextSQL();
            if (HelperMethods.StringsEqualNoWhitespace(GetQueryBaseSQL(), sql))
                return false;
            sql = GetQueryPatchedSQL();
            return true;
        }

        /// <summary>
        /// Saves the editor's text, creating the saved query if needed: the engine gets it without
        /// comments, the full text and its patch go to the query's properties.
        /// </summary>
        public void UpdatePatchedSQL(string sql, IQueryPropertyValues properties)
        {
            using (QueryDef queryDef = Proxy.GetQueryDef(Name) ?? Proxy.CreateQueryDef(Name))
            {
                string baseSql = HelperMethods.RemoveComments(sql);
                queryDef.SQL = baseSql;
                HelperMethods.SetProperty(Proxy, queryDef, GlobalIdentifiers.QUERY_FULLTEXT, sql);
                HelperMethods.SetProperty(Proxy, queryDef, GlobalIdentifiers.QUERY_PATCH, HelperMethods.GetPatch(baseSql, sql));
                if (properties != null)
                    SaveQueryPropertyValues(queryDef, properties);
            }
            // The columns may have changed: the next expand reads them again.
            ColumnsLoaded = false;
        }

        public QueryPropertyValues GetQueryPropertyValues()
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                return new QueryPropertyValues
                {
                    Description = HelperMethods.GetProperty<string>(Proxy, queryDef, GlobalIdentifiers.DESCRIPTION),
                    ODBCConnectString = queryDef.Connect,
                    ODBCReturnsRecords = queryDef.ReturnsRecords
                };
            }
        }

        /// <summary>
        /// Saves Description, the ODBC connect string (the query's Connect, which makes it
        /// pass-through) and returns-records.
        /// </summary>
        public void SaveQueryPropertyValues(IQueryPropertyValues values)
        {
            using (QueryDef queryDef = OpenQueryDef())
            {
                SaveQueryPropertyValues(queryDef, values);
            }
        }

        /// <summary>
        /// Saves a new query with this one's full text and properties and adds it to the query
        /// list. Returns null when a query has that name.
        /// </summary>
        public QueryElement Copy(string newName)
        {
            if (Proxy.QueryExists(newName))
                return null;
            Proxy.SavePatchedSQL(newName, GetQueryFullTextSQL(), GetQueryPropertyValues());
            return Proxy.GetQueryElement(newName);
        }

        /// <summary>
        /// Deletes the saved query and removes it from the list.
        /// </summary>
        public void Delete(ICollection<QueryElement> collection)
        {
            Proxy.Database.QueryDefs.Delete(Name);
            collection.Remove(this);
        }

        public bool NameRegexTest(string pattern)
        {
            return Regex.IsMatch(Name, pattern, RegexOptions.IgnoreCase);
        }

        public int CompareTo(object obj)
        {
            return string.Compare(Name, ((IDatabaseElement)obj).Name, StringComparison.CurrentCulture);
        }

        private QueryDef OpenQueryDef()
        {
            return Proxy.Database.QueryDefs[Name];
        }

        private void SaveQueryPropertyValues(QueryDef queryDef, IQueryPropertyValues values)
        {
            HelperMethods.SetProperty(Proxy, queryDef, GlobalIdentifiers.DESCRIPTION, values.Description);
            queryDef.Connect = values.ODBCConnectString;
            queryDef.ReturnsRecords = values.ODBCReturnsRecords;
        }
    }
}
