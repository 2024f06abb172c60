// Stands in for NetOffice.DAOApi.Properties and Property: a saved query's user-defined properties, rows of MSysProps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NetOffice.DAOApi
{
    /// <summary>
    /// Enumerates only appended user-defined properties, unlike DAO, which also lists built-in ones
    /// such as Name and SQL.
    /// </summary>
    public class Properties : IEnumerable
    {
        private readonly Database _Database;
        private readonly string _Object;
        private readonly List<Property> _Temporary;

        /// <summary>temporary holds a temporary query's properties, which are not saved</summary>
        internal Properties(Database database, string owner, List<Property> temporary = null)
        {
            _Database = database;
            _Object = owner;
            _Temporary = temporary;
        }

        /// <summary>Saves a property made by QueryDef.CreateProperty; a taken name is an error.</summary>
        public void Append(Property property)
        {
            if (_Temporary != null)
            {
                // A duplicate name is accepted in this in-memory list, whereas DAO rejects it.
                _Temporary.Add(property);
                return;
            }
            _Database.Run("INSERT INTO MSysProps (Object, Name, Type, Value) VALUES (@p0, @p1, @p2, @p3)", _Object, property.Name, property.Type, property.Value);
            property.Attach(_Database, _Object);
        }

        /// <summary>
        /// A name that is absent is silently ignored here, whereas DAO raises an item-not-found
        /// error.
        /// </summary>
        public void Delete(string name)
        {
            if (_Temporary != null)
                _Temporary.RemoveAll(property => property.Name == name);
            else
                _Database.Run("DELETE FROM MSysProps WHERE Object = @p0 AND Name = @p1", _Object, name);
        }

        public void DisposeChildInstances()
        {
        }

        public IEnumerator GetEnumerator()
        {
            if (_Temporary != null)
                return _Temporary.ToList().GetEnumerator();
            return _Database.Run("SELECT Name, Type, Value FROM MSysProps WHERE Object = @p0", _Object).Rows.Select(row =>
            {
                Property property = new Property((string)row[0], Convert.ToInt16(row[1]), row[2]);
                property.Attach(_Database, _Object);
                return property;
            }).GetEnumerator();
        }
    }

    /// <summary>A property; once appended, setting Value saves it.</summary>
    public class Property
    {
        private object _Value;
        private Database _Database;
        private string _Object;

        internal Property(string name, short type, object value)
        {
            Name = name;
            Type = type;
            Type clrType = Field.ClrType(type);
            _Value = value == null || clrType == null ? value : Convert.ChangeType(value, clrType);
        }

        public string Name { get; private set; }

        internal short Type { get; private set; }

        public object Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                if (_Database != null)
                    _Database.Run("UPDATE MSysProps SET Value = @p2 WHERE Object = @p0 AND Name = @p1", _Object, Name, value);
            }
        }

        internal void Attach(Database database, string owner)
        {
            _Database = database;
            _Object = owner;
        }
    }
}
