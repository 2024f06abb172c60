// Stands in for NetOffice.DAOApi.Recordset and Field/Fields: DAO's rows and columns, read from SQLite.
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
    /// A query's rows, read into memory. AddNew or Edit, then Update, write to the table the query
    /// selects FROM; a bookmark is a row's index.
    /// </summary>
    public class Recordset : IDisposable
    {
        private readonly Database _Database;
        private readonly string _Table;
        private readonly Result _Result;
        private int _Position;
        private Dictionary<int, object> _Changes;
        private bool _Adding;

        internal Recordset(Database database, string sql, Result result)
        {
            _Database = database;
            _Table = Regex.Match(sql, @"\bFROM\s+(\[[^\]]+\]|""[^""]+""|\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            _Result = result;
            Fields = new Fields(result, this);
        }

        public Fields Fields { get; private set; }

        public bool EOF
        {
            get { return _Position >= _Result.Rows.Count; }
        }

        /// <summary>
        /// The bookmark here is the row's int index into the loaded rows, whereas a DAO Bookmark is
        /// an opaque byte array that is only valid within its own recordset.
        /// </summary>
        public int Bookmark
        {
            get { return _Position; }
            set { _Position = value; }
        }

        /// <summary>The bookmark of the row last added or edited.</summary>
        public int LastModified { get; private set; }

        public void MoveNext()
        {
            // This stub only advances the index, with no check. DAO raises its "No current record"
            // error when MoveNext is called while EOF is already true.
            _Position++;
        }

        public void AddNew()
        {
            _Changes = new Dictionary<int, object>();
            _Adding = true;
        }

        public void Edit()
        {
            _Changes = new Dictionary<int, object>();
            _Adding = false;
        }

        /// <summary>Writes the new or edited row; an edited row is found by its old values.</summary>
        public void Update()
        {
            // If AddNew or Edit has not been called, _Changes is null here, so Update fails with a
            // NullReferenceException. DAO raises a trappable error instead; SetValue behaves the
            // same way.
            string[] columns = _Changes.Keys.Select(i => Database.Quote(_Result.Names[i])).ToArray();
            object[] values = _Changes.Values.ToArray();
            if (_Adding)
            {
                Result added = _Database.Run("INSERT INTO " + _Table + " (" + string.Join(", ", columns) + ") VALUES (" +
                    string.Join(", ", columns.Select((c, i) => "@p" + i)) + "); SELECT " + string.Join(", ", _Result.Names.Select(Database.Quote)) +
                    " FROM " + _Table + " WHERE rowid = last_insert_rowid()", values);
                _Result.Rows.Add(added.Rows[0]);
                LastModified = _Result.Rows.Count - 1;
            }
            else
            {
                object[] row = _Result.Rows[_Position];
                // The subquery takes the first rowid whose columns all match the row's old values.
                // If the table holds duplicate rows, that may not be this row, whereas DAO always
                // updates the current record itself.
                _Database.Run("UPDATE " + _Table + " SET " + string.Join(", ", columns.Select((c, i) => c + " = @p" + i)) +
                    " WHERE rowid = (SELECT rowid FROM " + _Table + " WHERE " +
                    string.Join(" AND ", _Result.Names.Select((n, i) => Database.Quote(n) + " IS @p" + (values.Length + i))) + " LIMIT 1)",
                    values.Concat(row).ToArray());
                foreach (KeyValuePair<int, object> change in _Changes)
                    row[change.Key] = change.Value;
                LastModified = _Position;
            }
            _Changes = null;
        }

        public void Dispose()
        {
        }

        /// <summary>The value being written, else the current row's; NULL reads as DBNull, as through COM.</summary>
        internal object GetValue(int index)
        {
            object value = null;
            if (_Changes == null || !_Changes.TryGetValue(index, out value) && !_Adding)
                value = _Result.Rows[_Position][index];
            return value ?? DBNull.Value;
        }

        internal void SetValue(int index, object value)
        {
            _Changes[index] = value;
        }
    }

    /// <summary>A column of a table definition, of a query's result, or of a recordset's current row.</summary>
    public class Field
    {
        private static readonly Dictionary<Type, DataTypeEnum> _Types = new Dictionary<Type, DataTypeEnum>
        {
            { typeof(bool), DataTypeEnum.dbBoolean }, { typeof(byte), DataTypeEnum.dbByte }, { typeof(short), DataTypeEnum.dbInteger },
            { typeof(int), DataTypeEnum.dbLong }, { typeof(long), DataTypeEnum.dbLong }, { typeof(float), DataTypeEnum.dbSingle },
            { typeof(double), DataTypeEnum.dbDouble }, { typeof(decimal), DataTypeEnum.dbDecimal }, { typeof(DateTime), DataTypeEnum.dbDate },
            { typeof(byte[]), DataTypeEnum.dbLongBinary }, { typeof(string), DataTypeEnum.dbText }
        };
        private readonly Recordset _Recordset;
        private readonly int _Index;
        private object _Value;

        internal Field(string name, short type, Recordset recordset = null, int index = 0)
        {
            Name = name;
            Type = type;
            _Recordset = recordset;
            _Index = index;
        }

        public string Name { get; set; }

        /// <summary>A DataTypeEnum value.</summary>
        public short Type { get; set; }

        /// <summary>FieldAttributeEnum flags.</summary>
        public int Attributes { get; set; }

        public object Value
        {
            get { return _Recordset == null ? _Value : _Recordset.GetValue(_Index); }
            set
            {
                if (_Recordset == null)
                    _Value = value;
                else
                    _Recordset.SetValue(_Index, value);
            }
        }

        internal static short TypeOf(Type type)
        {
            return (short)(_Types.TryGetValue(type, out DataTypeEnum dataType) ? dataType : DataTypeEnum.dbText);
        }

        /// <summary>The .NET type a DataTypeEnum value reads as, or null.</summary>
        internal static Type ClrType(short type)
        {
            return _Types.FirstOrDefault(pair => (short)pair.Value == type).Key;
        }
    }

    public class Fields : IEnumerable
    {
        private readonly List<Field> _Items = new List<Field>();

        internal Fields()
        {
        }

        internal Fields(Result result, Recordset recordset = null)
        {
            for (int i = 0; i < result.Names.Length; i++)
                _Items.Add(new Field(result.Names[i], Field.TypeOf(result.Types[i]), recordset, i));
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        /// <summary>A field by name or by position.</summary>
        public Field this[object index]
        {
            get
            {
                if (!(index is string name))
                    return _Items[Convert.ToInt32(index)];
                return _Items.FirstOrDefault(field => string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
                    ?? throw new COMException("Item not found in this collection.");
            }
        }

        public void Append(Field field)
        {
            _Items.Add(field);
        }

        public IEnumerator GetEnumerator()
        {
            return _Items.GetEnumerator();
        }
    }
}
