// Stands in for NetOffice.DAOApi.QueryDef and QueryDefs, DAO's saved and temporary queries, run by SQLite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using NetOffice.DAOApi.Enums;

namespace NetOffice.DAOApi
{
    /// <summary>
    /// A saved query (a row of MSysDefs; its setters save at once) or, named "", a temporary one.
    /// Its SQL goes to SQLite after two Jet translations: a bracketed name that is one of its
    /// Parameters is bound as an SQLite parameter, and LIKE's * and ? become % and _.
    /// </summary>
    public class QueryDef : IDisposable
    {
        private readonly Database _Database;
        private string _Name;
        private string _SQL;
        private string _Connect;
        private bool _ReturnsRecords;
        private readonly List<Property> _TemporaryProperties = new List<Property>();

        internal QueryDef(Database database, string name, string sql, string connect, bool returnsRecords)
        {
            _Database = database;
            _Name = name;
            _SQL = sql;
            _Connect = connect;
            _ReturnsRecords = returnsRecords;
            Parameters = new Parameters();
        }

        /// <summary>Setting it renames the saved query (or saves a temporary one); a taken name is an error.</summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Database.CheckFree(value);
                _Database.Run("UPDATE MSysDefs SET Name = @p1 WHERE Name = @p0 AND IsQuery; UPDATE MSysProps SET Object = @p1 WHERE Object = @p0", _Name, value);
                _Name = value;
                Save();
                _TemporaryProperties.ForEach(Properties.Append);
                _TemporaryProperties.Clear();
            }
        }

        /// <summary>Setting it raises the engine's syntax errors.</summary>
        public string SQL
        {
            get { return _SQL; }
            set
            {
                _Database.CheckSyntax(value);
                _SQL = value;
                Save();
            }
        }

        public string Connect
        {
            get { return _Connect; }
            set
            {
                _Connect = value ?? "";
                Save();
            }
        }

        public bool ReturnsRecords
        {
            get { return _ReturnsRecords; }
            set
            {
                _ReturnsRecords = value;
                Save();
            }
        }

        /// <summary>DAO's QueryDefTypeEnum value, read from the SQL's first word.</summary>
        public short Type
        {
            get
            {
                if (_Connect.StartsWith("ODBC;", StringComparison.OrdinalIgnoreCase))
                    return (short)QueryDefTypeEnum.dbQSQLPassThrough;
                string sql = Regex.Replace(_SQL, @"--[^\n]*|/\*[\s\S]*?\*/|'(?:[^']|'')*'", " ").ToUpperInvariant();
                switch (Regex.Match(sql, @"\w+").Value)
                {
                    case "TRANSFORM": return (short)QueryDefTypeEnum.dbQCrosstab;
                    case "UPDATE": return (short)QueryDefTypeEnum.dbQUpdate;
                    case "DELETE": return (short)QueryDefTypeEnum.dbQDelete;
                    case "INSERT": return (short)QueryDefTypeEnum.dbQAppend;
                    case "CREATE":
                    case "DROP":
                    case "ALTER": return (short)QueryDefTypeEnum.dbQDDL;
                }
                if (Regex.IsMatch(sql, @"\bUNION\b"))
                    return (short)QueryDefTypeEnum.dbQSetOperation;
                return (short)(Regex.IsMatch(sql, @"\bINTO\b") ? QueryDefTypeEnum.dbQMakeTable : QueryDefTypeEnum.dbQSelect);
            }
        }

        public Parameters Parameters { get; private set; }

        /// <summary>
        /// The columns the query returns; nothing is run. As in Jet, a bracketed name that nothing
        /// resolves is a parameter: it is bound as NULL to read the columns.
        /// </summary>
        public Fields Fields
        {
            get
            {
                while (true)
                {
                    try
                    {
                        return new Fields(Run(true));
                    }
                    catch (COMException e) when (e.Message.StartsWith("no such column: ") && _SQL.Contains("[" + e.Message.Substring(16) + "]")
                        && !Parameters.Contains(e.Message.Substring(16)))
                    {
                        Parameters[e.Message.Substring(16)].Value = null;
                    }
                }
            }
        }

        /// <summary>A temporary query keeps its properties in memory until it is saved.</summary>
        public Properties Properties
        {
            get { return new Properties(_Database, _Name, _Name == "" ? _TemporaryProperties : null); }
        }

        public Recordset OpenRecordset()
        {
            return new Recordset(_Database, _SQL, Run(false));
        }

        public void Execute()
        {
            Run(false);
        }

        /// <summary>A property for Properties.Append; type is a DataTypeEnum value.</summary>
        public Property CreateProperty(object name = null, object type = null, object value = null)
        {
            return new Property((string)name, Convert.ToInt16(type), value);
        }

        public void DisposeChildInstances()
        {
        }

        public void Dispose()
        {
        }

        private void Save()
        {
            if (_Name != "")
                _Database.Run("INSERT OR REPLACE INTO MSysDefs (Name, IsQuery, SQL, Connect, ReturnsRecords) VALUES (@p0, 1, @p1, @p2, @p3)", _Name, _SQL, _Connect, _ReturnsRecords);
        }

        private Result Run(bool schemaOnly)
        {
            List<object> args = new List<object>();
            string sql = Regex.Replace(_SQL, @"(\bLIKE\s+)?'(?:[^']|'')*'|\[([^\]]*)\]", match =>
            {
                if (match.Groups[2].Success && Parameters.Contains(match.Groups[2].Value))
                {
                    args.Add(Parameters[match.Groups[2].Value].Value);
                    return "@p" + (args.Count - 1);
                }
                return match.Groups[1].Success ? match.Value.Replace('*', '%').Replace('?', '_') : match.Value;
            }, RegexOptions.IgnoreCase);
            return _Database.Run(sql, schemaOnly, args.ToArray());
        }
    }

    /// <summary>The saved queries, read from the file on each use (so Refresh has nothing to do).</summary>
    public class QueryDefs : IEnumerable
    {
        private readonly Database _Database;

        internal QueryDefs(Database database)
        {
            _Database = database;
        }

        public QueryDef this[object name]
        {
            get { return Load((string)name).FirstOrDefault() ?? throw new COMException("Item not found in this collection."); }
        }

        public void Delete(string name)
        {
            _Database.Run("DELETE FROM MSysDefs WHERE Name = @p0; DELETE FROM MSysProps WHERE Object = @p0", this[name].Name);
        }

        public void Refresh()
        {
        }

        public void DisposeChildInstances()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return Load(null).GetEnumerator();
        }

        private List<QueryDef> Load(string name)
        {
            return _Database.Run("SELECT Name, SQL, Connect, ReturnsRecords FROM MSysDefs WHERE IsQuery AND (@p0 IS NULL OR Name = @p0) ORDER BY Name", name)
                .Rows.Select(row => new QueryDef(_Database, (string)row[0], (string)row[1], (string)row[2], Convert.ToBoolean(row[3]))).ToList();
        }
    }

    /// <summary>A query's parameters by name; one is made on first use.</summary>
    public class Parameters
    {
        private readonly Dictionary<string, Parameter> _Items = new Dictionary<string, Parameter>(StringComparer.OrdinalIgnoreCase);

        public Parameter this[object name]
        {
            get
            {
                if (!_Items.TryGetValue((string)name, out Parameter parameter))
                    _Items[(string)name] = parameter = new Parameter();
                return parameter;
            }
        }

        internal bool Contains(string name)
        {
            return _Items.ContainsKey(name);
        }
    }

    public class Parameter
    {
        public object Value { get; set; }
    }
}
