// Stands in for NetOffice.DAOApi.TableDef and TableDefs, DAO's tables: SQLite tables, their DAO attributes kept in MSysDefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using NetOffice.DAOApi.Enums;

namespace NetOffice.DAOApi
{
    /// <summary>A table, or (before TableDefs.Append) the definition of one.</summary>
    public class TableDef : IDisposable
    {
        private readonly Database _Database;
        private bool _Appended;
        private int _Attributes;
        private Fields _Fields;

        internal TableDef(Database database, string name, int attributes, string connect, bool appended)
        {
            _Database = database;
            Name = name;
            _Attributes = attributes;
            Connect = connect;
            _Appended = appended;
        }

        public string Name { get; private set; }

        public string Connect { get; private set; }

        /// <summary>TableDefAttributeEnum flags; dbHiddenObject flags the table in MSysObjects.</summary>
        public int Attributes
        {
            get { return _Attributes; }
            set
            {
                _Attributes = value;
                if (_Appended)
                    Save();
            }
        }

        public Fields Fields
        {
            // Fields of an existing table are built from the query's result columns and leave
            // Attributes at 0. An autoincrement column therefore does not report dbAutoIncrField,
            // as it would in DAO.
            get { return _Fields ?? (_Fields = _Appended ? new Fields(_Database.Run("SELECT * FROM " + Database.Quote(Name), true)) : new Fields()); }
        }

        public Field CreateField(object name = null, object type = null, object size = null)
        {
            // The size argument is ignored in this stub, whereas DAO uses it to set the field's
            // Size, such as a text field's length.
            return new Field((string)name, Convert.ToInt16(type ?? DataTypeEnum.dbText));
        }

        public void DisposeChildInstances()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>Creates the table; an autoincrement field becomes its INTEGER PRIMARY KEY.</summary>
        internal void Create()
        {
            _Database.Run("CREATE TABLE " + Database.Quote(Name) + " (" + string.Join(", ", Fields.Cast<Field>().Select(field =>
                Database.Quote(field.Name) + " " + ((field.Attributes & (int)FieldAttributeEnum.dbAutoIncrField) != 0
                    ? "INTEGER PRIMARY KEY AUTOINCREMENT" : ((DataTypeEnum)field.Type).ToString().Substring(2).ToUpperInvariant()))) + ")");
            _Appended = true;
            Save();
        }

        private void Save()
        {
            _Database.Run("INSERT OR REPLACE INTO MSysDefs (Name, IsQuery, Connect, Attributes) VALUES (@p0, 0, @p1, @p2)", Name, Connect, _Attributes);
        }
    }

    /// <summary>The tables, read from the file on each use (so Refresh has nothing to do).</summary>
    public class TableDefs : IEnumerable
    {
        private readonly Database _Database;

        internal TableDefs(Database database)
        {
            _Database = database;
        }

        public TableDef this[object name]
        {
            get { return Load((string)name).FirstOrDefault() ?? throw new COMException("Item not found in this collection."); }
        }

        public void Append(TableDef tableDef)
        {
            tableDef.Create();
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

        private List<TableDef> Load(string name)
        {
            return _Database.Run(@"SELECT m.name, d.Attributes, d.Connect FROM sqlite_master m LEFT JOIN MSysDefs d ON d.Name = m.name AND NOT d.IsQuery
                WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND (@p0 IS NULL OR m.name = @p0 COLLATE NOCASE) ORDER BY m.name", name)
                .Rows.Select(row => new TableDef(_Database, (string)row[0], Convert.ToInt32(row[1] ?? 0), (string)row[2] ?? "", true)).ToList();
        }
    }
}
