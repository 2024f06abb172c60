// Stands in for NetOffice.DAOApi.Database, DAO's database on Microsoft's engine: here one SQLite file (Mono.Data.Sqlite).
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace NetOffice.DAOApi
{
    /// <summary>
    /// An open database file. Tables are SQLite tables. Saved queries and the table attributes DAO
    /// keeps are rows of the stand-in's table MSysDefs, query properties rows of MSysProps, and
    /// MSysObjects is a view listing the user's tables (hidden ones flagged 655360) and queries.
    /// </summary>
    public class Database : IDisposable
    {
        private SqliteConnection _Connection;

        /// <summary>Opens the SQLite file at path, creating it and the stand-in's tables if missing.</summary>
        public Database(string path)
        {
            Name = path;
            _Connection = new SqliteConnection("Data Source=" + path);
            _Connection.Open();
            Run(@"CREATE TABLE IF NOT EXISTS MSysDefs (Name TEXT PRIMARY KEY COLLATE NOCASE, IsQuery INTEGER,
                    SQL TEXT, Connect TEXT, ReturnsRecords INTEGER, Attributes INTEGER);
                CREATE TABLE IF NOT EXISTS MSysProps (Object TEXT COLLATE NOCASE, Name TEXT COLLATE NOCASE,
                    Type INTEGER, Value, PRIMARY KEY (Object, Name));
                CREATE VIEW IF NOT EXISTS MSysObjects AS
                SELECT m.name AS Name,
                    CASE WHEN IFNULL(d.Connect, '') = '' THEN 1 WHEN d.Connect LIKE 'ODBC;%' THEN 4 ELSE 6 END AS Type,
                    d.Connect AS Connect, (IFNULL(d.Attributes, 0) & 1) * 655360 AS Flags
                FROM sqlite_master m LEFT JOIN MSysDefs d ON d.Name = m.name AND NOT d.IsQuery
                WHERE m.type = 'table' AND m.name NOT LIKE 'MSys%' AND m.name NOT LIKE 'sqlite%'
                UNION ALL SELECT Name, 5, Connect, 0 FROM MSysDefs WHERE IsQuery");
        }

        /// <summary>The file's path.</summary>
        public string Name { get; private set; }

        public QueryDefs QueryDefs
        {
            get { return new QueryDefs(this); }
        }

        public TableDefs TableDefs
        {
            get { return new TableDefs(this); }
        }

        /// <summary>
        /// A name other than "" saves the query at once, as DAO does; "" makes a temporary query.
        /// </summary>
        public QueryDef CreateQueryDef(object name = null, object sqlText = null)
        {
            QueryDef queryDef = new QueryDef(this, "", "", "", true);
            if (sqlText != null)
                queryDef.SQL = (string)sqlText;
            if (!string.IsNullOrEmpty((string)name))
                queryDef.Name = (string)name;
            return queryDef;
        }

        /// <summary>A table definition that TableDefs.Append creates.</summary>
        public TableDef CreateTableDef(object name = null, object attributes = null, object sourceTableName = null, object connect = null)
        {
            return new TableDef(this, (string)name, Convert.ToInt32(attributes ?? 0), (string)connect ?? "", false);
        }

        public void DisposeChildInstances()
        {
        }

        /// <summary>Closes the file.</summary>
        public void Dispose()
        {
            if (_Connection != null)
                _Connection.Dispose();
            _Connection = null;
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>Raises DAO's error when the name is blank or a table or query already has it.</summary>
        internal void CheckFree(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new COMException("'" + name + "' isn't a valid name. Make sure that it doesn't include invalid characters or punctuation and that it isn't too long.");
            if (Convert.ToInt32(Run("SELECT COUNT(*) FROM MSysObjects WHERE Name = @p0 COLLATE NOCASE", name).Rows[0][0]) > 0)
                throw new COMException("Object '" + name + "' already exists.");
        }

        /// <summary>Raises the engine's syntax errors; names it can't resolve are left to run time.</summary>
        internal void CheckSyntax(string sql)
        {
            if (string.IsNullOrWhiteSpace(sql))
                throw new COMException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");
            try
            {
                Run(sql, true);
            }
            catch (COMException e) when (!e.Message.Contains("syntax error") && !e.Message.Contains("incomplete input"))
            {
            }
        }

        internal Result Run(string sql, params object[] args)
        {
            return Run(sql, false, args);
        }

        /// <summary>
        /// Runs SQL with args bound as @p0, @p1 ... and reads its first result. schemaOnly reads only
        /// the columns and undoes whatever the SQL changed. Engine errors become COMException.
        /// </summary>
        internal Result Run(string sql, bool schemaOnly, params object[] args)
        {
            lock (this)
            {
                try
                {
                    if (schemaOnly)
                        Run("SAVEPOINT s");
                    using (SqliteCommand command = _Connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        for (int i = 0; i < args.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                        using (SqliteDataReader reader = command.ExecuteReader(schemaOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default))
                        {
                            Result result = new Result(reader);
                            while (!schemaOnly && reader.Read())
                                result.Add(reader);
                            while (reader.NextResult())
                            {
                            }
                            return result;
                        }
                    }
                }
                catch (SqliteException e)
                {
                    throw new COMException(e.Message.Substring(e.Message.IndexOf('\n') + 1));
                }
                finally
                {
                    if (schemaOnly)
                        Run("ROLLBACK TO s; RELEASE s");
                }
            }
        }
    }

    /// <summary>The columns and rows of one statement; NULL is kept as null, integers as int where they fit.</summary>
    internal sealed class Result
    {
        internal readonly string[] Names;
        internal readonly Type[] Types;
        internal readonly List<object[]> Rows = new List<object[]>();

        internal Result(SqliteDataReader reader)
        {
            Names = new string[reader.FieldCount];
            Types = new Type[reader.FieldCount];
            for (int i = 0; i < Names.Length; i++)
            {
                Names[i] = reader.GetName(i);
                Types[i] = reader.GetFieldType(i);
            }
        }

        internal void Add(SqliteDataReader reader)
        {
            object[] row = new object[Names.Length];
            for (int i = 0; i < row.Length; i++)
            {
                object value = reader.GetValue(i);
                row[i] = value is DBNull ? null : value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : value;
                // An expression column has no declared type: its first value gives one.
                if (Types[i] == typeof(object) && row[i] != null)
                    Types[i] = row[i].GetType();
            }
            Rows.Add(row);
        }
    }
}
