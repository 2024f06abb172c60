/*
 * Wraps a DAO database behind IDatabaseProxy. SetDatabase takes a raw COM object, releases any
 * earlier one, wraps the new one and raises DatabaseChanged. Table and query lists are read from
 * the MSysObjects system table and cached in two observable collections, which RefreshTables and
 * RefreshQueries rebuild. Most name-based query operations look up a QueryElement in that cache
 * and delegate to it. A hidden key/value properties table, created on demand, holds a per-database
 * GUID and other named values. Most members use Database without a null check, so SetDatabase must
 * have supplied a live object first.
 */
using SoldaNor.Classes;
using SoldaNor.DerivedControls;
using SoldaNor.Forms;
using SoldaNor.Interfaces;
using SoldaNor.Properties;
using NetOffice;
using NetOffice.DAOApi;
using NetOffice.DAOApi.Enums;
using NetOffice.OfficeApi.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace SoldaNor
{
    public sealed class DatabaseProxy : IDisposable, IDatabaseProxy
    {
        /// <summary>
        /// Set by Dispose(bool) on its first run, so later calls to Dispose do nothing more.
        /// </summary>
        bool IsDisposed;
        NetOffice.DAOApi.Database _Database;
        /// <summary>
        /// Raw COM object last passed to SetDatabase, kept so it can be fully released with
        /// FinalReleaseComObject when it is replaced.
        /// </summary>
        object dbComProxy;
        private readonly IQueryElementFactory _QueryElementFactory;
        private readonly ITableElementFactory _TableElementFactory;
        private readonly IColumnElementFactory _ColumnElementFactory;
        /// <summary>
        /// Cached ID of the open database; empty means not yet read. SetDatabase resets it so that
        /// a newly set database gets its own ID.
        /// </summary>
        private string _DatabaseID = string.Empty;
        private object _DatabaseIDLock = new object();
        /// <summary>
        /// Table cache rebuilt by RefreshTables and searched by GetTableElement.
        /// </summary>
        internal SmartObservableCollection<TableElement> FilteredTables = new SmartObservableCollection<TableElement>();
        /// <summary>
        /// Query cache rebuilt by RefreshQueries, extended or updated by SavePatchedSQL and
        /// RenameQuery, and cleared by SetDatabase when the database changes.
        /// </summary>
        internal SmartObservableCollection<QueryElement> FilteredQueryNames = new SmartObservableCollection<QueryElement>();
        private object setDatabaseLock = new object();

        public DatabaseProxy(IQueryElementFactory queryElementFactory, ITableElementFactory tableElementFactory, IColumnElementFactory columnElementFactory)
        {
            // This runs before the factories are assigned. With no earlier handle and a null
            // value, it only clears the ID: _Database stays null and DatabaseChanged is not
            // raised.
            SetDatabase(null);

            this._QueryElementFactory = queryElementFactory;
            this._TableElementFactory = tableElementFactory;
            this._ColumnElementFactory = columnElementFactory;
        }

        internal IEnumerable<TableElement> GetTableNames()
        {
            List<TableElement> returnValue = new List<TableElement>();
            // Limits the rows to these Type codes; the Type 5 rows are the ones that GetQueryNames
            // turns into queries.
            string typeClause = @"IN (1,4,6)"; //queries are handled separately

            // In this SQL, '*' is the Like wildcard, so every name that starts with MSysComplex is
            // dropped.
            string sql = string.Format(
                @"SELECT Name, Type, Connect, Flags FROM MSysObjects WHERE Type {0} " +
                   @"AND Name Not Like 'MSysComplex*'", typeClause);

            // The querydef has an empty name, so it is a temporary one that is not added to
            // QueryDefs; both it and the recordset are disposed when the block ends.
            using (QueryDef sqlObj = Database.CreateQueryDef("", sql))
            using (Recordset rs = sqlObj.OpenRecordset())
            {
                while (!rs.EOF)
                {
                    // A row is skipped only if its Flags contain every bit of the mask 655360; a
                    // row that has just some of those bits set is still listed.
                    if (((int)rs.Fields["Flags"].Value & 655360) != 655360)
                    {
                        TableElement tableElement = _TableElementFactory.Create(this, rs.Fields["Name"].Value.ToString());
                        // Connect is null for a local table and carries a connection string for a
                        // linked one.
                        tableElement.Connect = rs.Fields["Connect"].Value == null ? null : rs.Fields["Connect"].Value.ToString(); //could be for a linked table
                        returnValue.Add(tableElement);
                    }
                    rs.MoveNext();
                }
            }
            return returnValue;
        }

        internal IEnumerable<QueryElement> GetQueryNames()
        {
            string typeClause = @"= 5";

            List<QueryElement> returnValue = new List<QueryElement>();

            string sql = string.Format(
                @"SELECT Name, Type, Connect, Flags FROM MSysObjects WHERE Type {0}", typeClause);

            using (QueryDef sqlObj = Database.CreateQueryDef("", sql))
            using (Recordset rs = sqlObj.OpenRecordset())
            {
                while (!rs.EOF)
                {
                    QueryElement queryElement = _QueryElementFactory.Create(this, rs.Fields["Name"].Value.ToString());
                    queryElement.Connect = rs.Fields["Connect"].Value == null ? null : rs.Fields["Connect"].Value.ToString(); //could be for a linked table
                    // A null Flags value is stored as 0.
                    queryElement.Flags = rs.Fields["Flags"].Value == null ? 0 : (int)rs.Fields["Flags"].Value;
                    returnValue.Add(queryElement);
                    rs.MoveNext();
                }
            }

            return returnValue;
        }

        internal void RefreshTables()
        {
            if (Database == null)
                return;

            // Refreshes the DAO TableDefs collection. The cache is then replaced wholesale,
            // although the list itself comes from MSysObjects and not from TableDefs.
            Database.TableDefs.Refresh();

            // The cache is cleared before the rows are read, so if GetTableNames throws,
            // FilteredTables is left empty.
            FilteredTables.Clear();

            FilteredTables.AddRange(GetTableNames());
        }

        /// <summary>
        /// Filled lazily. The first read, and the first read after SetDatabase cleared the field,
        /// go through GetDatabaseID, which may create the properties table and a new row.
        /// </summary>
        internal string DatabaseID
        {
            get
            {
                if (string.IsNullOrEmpty(_DatabaseID))
                {
                    lock (_DatabaseIDLock)
                    {
                        _DatabaseID = GetDatabaseID();
                        return _DatabaseID;
                    }
                }
                else
                {
                    return _DatabaseID;
                }
            }
        }

        public QueryElement GetQueryElement(string queryName)
        {
            // Finds the first cached element whose name matches exactly (ordinal, case-sensitive),
            // or returns null, for example when RefreshQueries has not yet run.
            return FilteredQueryNames.Cast<QueryElement>().Where(queryEl => queryEl.Name == queryName).FirstOrDefault();
        }
        public TableElement GetTableElement(string tableName)
        {
            return FilteredTables.Cast<TableElement>().Where(tableEl => tableEl.Name == tableName).FirstOrDefault();
        }

        internal void RenameQuery(string QueryName, string NewName)
        {
            // The element is found by its old name in the cache. Its Name is set, and the element
            // is then passed to FilteredQueryNames.Replace.
            QueryElement queryEl = GetQueryElement(QueryName);
            queryEl.Name = NewName;
            FilteredQueryNames.Replace(queryEl);
        }

        public bool QueryExists(string QueryName)
        {
            // A linear scan with an exact name compare. QueryDefs is not refreshed here, so a
            // query made elsewhere may not be seen until a caller refreshes, as GetQueryDef does.
            foreach (QueryDef qd in Database.QueryDefs.Cast<QueryDef>())
            {
                if (qd.Name == QueryName)
                    return true;
            }
            return false;
        }

        internal void DeleteQuery(string QueryName)
        {
            GetQueryElement(QueryName).Delete(FilteredQueryNames);
        }

        internal QueryDef GetQueryDef(string QueryName)
        {
            // The refresh runs before the existence check. A missing name gives null, not an
            // exception from the collection indexer.
            Database.QueryDefs.Refresh();
            if (QueryExists(QueryName))
                return Database.QueryDefs[QueryName];
            return null;
        }
        internal TableDef GetTableDef(string TableName)
        {
            Database.TableDefs.Refresh();
            if (TableExists(TableName))
                return Database.TableDefs[TableName];
            return null;
        }
        internal QueryDef CreateQueryDef(string QueryName)
        {
            return Database.CreateQueryDef(QueryName);
        }

        /// <summary>
        /// If the query exists, its cached element is updated in place. Otherwise a new element is
        /// built and added to the cache, and on failure any half-made QueryDef is removed and the
        /// error is rethrown. An existing query must also be in FilteredQueryNames.
        /// </summary>
        public void SavePatchedSQL(string QueryName, string SQLToSave, QueryPropertyValues PropertyValues = null)
        {
            if (QueryExists(QueryName))
            {
                QueryElement queryElement = GetQueryElement(QueryName);
                queryElement.UpdatePatchedSQL(SQLToSave, PropertyValues); //needs to be before the following refresh or it is lost
                Database.QueryDefs.Refresh(); //need this reflected in obj model in next iteration
                FilteredQueryNames.Replace(queryElement);
            }
            else
            {
                QueryElement queryElement = _QueryElementFactory.Create(this, QueryName);
                try
                {
                    queryElement.UpdatePatchedSQL(SQLToSave, PropertyValues);
                    Database.QueryDefs.Refresh(); //need this reflected in obj model in next iteration
                    FilteredQueryNames.Add(queryElement);
                }
                catch
                {
                    // The refresh lets QueryExists see a QueryDef that UpdatePatchedSQL may have
                    // created before it failed. Deleting that QueryDef leaves no stray query
                    // behind, and a bare throw keeps the original stack trace.
                    Database.QueryDefs.Refresh(); //need this reflected in obj model in next iteration
                    if (QueryExists(QueryName))
                        Database.QueryDefs.Delete(QueryName); //clean up

                    throw;
                }
            }
        }

        /// <summary>
        /// Scans TableDefs by exact name. The finally block disposes the NetOffice child wrappers
        /// that the enumeration created, on both the found and not-found paths.
        /// </summary>
        public bool TableExists(string TableName)
        {
            try
            {
                foreach (NetOffice.DAOApi.TableDef td in Database.TableDefs.Cast<NetOffice.DAOApi.TableDef>())
                {
                    if (td.Name == TableName)
                        return true;
                }
                return false;
            }
            finally
            {
                Database.TableDefs.DisposeChildInstances();
            }
        }

        /// <summary>
        /// Returns the cached ID when there is one. Otherwise it makes sure the properties table
        /// exists and reads the row whose PropertyName is the DATABASE_ID identifier. If no such
        /// row exists, it inserts one whose value is a new GUID in "N" format: 32 hex digits with
        /// no hyphens.
        /// </summary>
        public string GetDatabaseID()
        {
            if (!string.IsNullOrEmpty(_DatabaseID))
                return _DatabaseID;

            CreateMetadataTableIfNotExists();

            string metadataID = StringValueAttribute.GetStringValue(GlobalIdentifiers.DATABASE_ID);
            string tableName = StringValueAttribute.GetStringValue(GlobalIdentifiers.PROPERTIES_TABLE);
            string sql = string.Format(
                @"SELECT * FROM [{0}] WHERE PropertyName=[DbIDQual]", tableName);

            using (QueryDef sqlObj = Database.CreateQueryDef("", sql))
            {
                Recordset rs = null;
                try
                {
                    // The bracketed [DbIDQual] in the SQL is not a column, so DAO treats it as a
                    // parameter; it is bound here instead of being spliced into the text.
                    sqlObj.Parameters["DbIDQual"].Value = metadataID;
                    rs = sqlObj.OpenRecordset();

                    bool eofVal = rs.EOF;
                    if (eofVal)
                    {
                        if (eofVal)
                            rs.AddNew();
                        rs.Fields["PropertyName"].Value = metadataID;
                        rs.Fields["PropertyValue"].Value = Guid.NewGuid().ToString("N");
                        if (eofVal)
                            rs.Update();
                        // Moving the Bookmark to LastModified puts the cursor on the row just
                        // inserted, so that its value is read back after Update.
                        rs.Bookmark = rs.LastModified;
                        _DatabaseID = (string)rs.Fields["PropertyValue"].Value;
                    }
                    else
                    {
                        _DatabaseID = (string)rs.Fields["PropertyValue"].Value;
                    }
                    return _DatabaseID;
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Keys in the properties table are this database's ID followed by name. For example, an ID
        /// "ab12…" with the name "X" gives "ab12…X", so entries of different databases sharing the
        /// table do not match. Only the row whose key and ID both match is deleted, and ID is not
        /// changed.
        /// </summary>
        internal void DeletePropertyTableRecord(string name, ref int ID)
        {
            CreateMetadataTableIfNotExists();
            string tableName = StringValueAttribute.GetStringValue(GlobalIdentifiers.PROPERTIES_TABLE);
            string sql = string.Format(
                @"DELETE FROM [{0}] WHERE PropertyName=[DbID] And ID=[RecordID];", tableName);

            using (QueryDef sqlObj = Database.CreateQueryDef("", sql))
            {
                sqlObj.Parameters["DbID"].Value = GetDatabaseID() + name;
                sqlObj.Parameters["RecordID"].Value = ID;
                sqlObj.Execute();
            }
        }

        /// <summary>
        /// Works as both reader and writer, keyed by database ID + name and by ID. With a non-null
        /// value, it edits the matching row or adds a new one, then writes the row's auto-increment
        /// ID back into ID. For example, an ID that matches no row gets a new row, and later calls
        /// with the returned ID edit that row. With a null value, it returns the stored value, or
        /// null if no row matches.
        /// </summary>
        internal string PropertyTable(string name, string value, ref int ID) //key value
        {
            CreateMetadataTableIfNotExists();
            string tableName = StringValueAttribute.GetStringValue(GlobalIdentifiers.PROPERTIES_TABLE);
            string sql = string.Format(
                @"SELECT * FROM [{0}] WHERE PropertyName=[DbID] And ID=[RecordID];", tableName);

            using (QueryDef sqlObj = Database.CreateQueryDef("", sql))
            {
                Recordset rs = null;
                try
                {
                    sqlObj.Parameters["DbID"].Value = GetDatabaseID() + name;
                    sqlObj.Parameters["RecordID"].Value = ID;
                    rs = sqlObj.OpenRecordset();

                    // True only when writing and no row matches, which is the case where a new row
                    // is needed.
                    bool eofVal = value != null && rs.EOF;
                    if (value != null)
                    {
                        if (eofVal)
                            rs.AddNew();
                        else
                            rs.Edit();

                        rs.Fields["PropertyName"].Value = GetDatabaseID() + name;
                        rs.Fields["PropertyValue"].Value = value;

                        rs.Update();
                        rs.Bookmark = rs.LastModified;
                        // Reads the ID assigned to a new row, or the existing ID for an edited
                        // row, after the Bookmark moved to it.
                        ID = (int)rs.Fields["ID"].Value;

                        return (string)rs.Fields["PropertyValue"].Value;
                    }
                    else //reading
                    {
                        if (rs.EOF)
                            return null;
                        return (string)rs.Fields["PropertyValue"].Value;
                    }
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the properties table if it is missing: an auto-increment long ID, a text
        /// PropertyName and a memo PropertyValue. Whether or not the table was made, it then
        /// refreshes TableDefs and disposes the child wrappers of TableDefs and QueryDefs.
        /// </summary>
        internal void CreateMetadataTableIfNotExists()
        {
            string tableName = StringValueAttribute.GetStringValue(GlobalIdentifiers.PROPERTIES_TABLE);

            if (!TableExists(tableName))
            {
                using (TableDef tableDef = Database.CreateTableDef(tableName, null, null, ""))
                {
                    Field fld = null;
                    try
                    {
                        //add ID field
                        fld = tableDef.CreateField("ID");
                        fld.Type = (short)NetOffice.DAOApi.Enums.DataTypeEnum.dbLong;
                        fld.Attributes = (int)NetOffice.DAOApi.Enums.FieldAttributeEnum.dbAutoIncrField;
                        tableDef.Fields.Append(fld);

                        fld = tableDef.CreateField("PropertyName", NetOffice.DAOApi.Enums.DataTypeEnum.dbText, null);
                        tableDef.Fields.Append(fld);
                        fld = tableDef.CreateField("PropertyValue", NetOffice.DAOApi.Enums.DataTypeEnum.dbMemo, null);
                        tableDef.Fields.Append(fld);

                        Database.TableDefs.Append(tableDef);

                        //make hidden
                        tableDef.Attributes |= (int)NetOffice.DAOApi.Enums.TableDefAttributeEnum.dbHiddenObject;
                    }
                    finally
                    {
                        // Releases the Field wrappers created above; the TableDef itself is
                        // disposed by the using block.
                        tableDef.DisposeChildInstances();
                    }
                }
            }
            Database.TableDefs.Refresh();
            Database.TableDefs.DisposeChildInstances();
            Database.QueryDefs.DisposeChildInstances();
        }

        public bool SaveAs(string OriginalQueryName, string CopyName)
        {
            // Returns true when the cached element's Copy returns a non-null result.
            if (GetQueryElement(OriginalQueryName).Copy(CopyName) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Tries indexes 1, 2, 3 and so on until a name is neither an existing query nor an open
        /// tab. For example, with "Query{0}", Query1 existing and a tab "Query2" open, the result
        /// is "Query3".
        /// </summary>
        internal string GetNextNewName(IEnumerable<string> openTabNames)
        {
            int index = 1;
            string newName = GetNewName(index);
            while (QueryExists(newName) || openTabNames.Contains(newName))
            {
                index++;
                newName = GetNewName(index);
            }
            return newName;
        }

        /// <summary>
        /// If the user-set pattern cannot be formatted, or gives a blank name or one that does not
        /// change with the index, the resource pattern is used instead.
        /// </summary>
        private string GetNewName(int index)
        {
            string newName;
            string format = Settings.Default.NewQueryNamePattern;
            try
            {
                newName = string.Format(format, index);
                // Formatting with index + 1 catches a pattern that ignores the index. "Query"
                // gives "Query" for both 1 and 2, and once that name is taken GetNextNewName would
                // loop forever.
                if (String.IsNullOrWhiteSpace(newName) || newName == string.Format(format, index + 1))
                    throw new FormatException();
            }
            catch
            {
                // The resource pattern is not checked in the same way, and any exception it raises
                // propagates.
                newName = string.Format(Resources.NewQueryNamePatternBackup, index);
            }
            return newName;
        }

        internal bool IsOpen
        {
            get
            {
                return _Database != null;
            }
        }

        public NetOffice.DAOApi.Database Database
        {
            get
            {
                return _Database;
            }
        }

        /// <summary>
        /// Cleanup of the old handle happens under setDatabaseLock: child wrappers first, then the
        /// wrapper, then the raw COM object. A forced collection and finalizer run follow, so
        /// wrappers still pending release drop their COM references before the new object is
        /// wrapped.
        /// </summary>
        public void SetDatabase(object value)
        {
            _DatabaseID = string.Empty;

            //kill old db/com proxy
            if (dbComProxy != null)
            {
                lock (setDatabaseLock)
                {
                    Database.QueryDefs.DisposeChildInstances();
                    Database.DisposeChildInstances();
                    Database.Dispose();
                    if (System.Runtime.InteropServices.Marshal.IsComObject(dbComProxy))
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(dbComProxy);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    dbComProxy = null;
                }
            }

            dbComProxy = value;

            NetOffice.DAOApi.Database newDb = null;

            if (dbComProxy != null)
            {
                newDb = NetOffice.COMObject.Create<NetOffice.DAOApi.Database>(dbComProxy);
            }

            //update db object
            if (_Database != newDb)
            {
                FilteredQueryNames.Clear();
                if (_Database != null)
                {
                    _Database.DisposeChildInstances();
                    _Database.Dispose();
                }
                _Database = newDb;
                // Raised only after _Database holds the new wrapper, so handlers see the new
                // database.
                OnDatabaseChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Returns the NetOffice wrapper, not the raw COM object passed to SetDatabase.
        /// </summary>
        public object CurrentDb() => Database;
        /// <summary>
        /// These members each look up the cached QueryElement by name and forward the call to it.
        /// </summary>
        public bool EditedExternally(string QueryName, out string PatchedSQL) => GetQueryElement(QueryName).EditedExternally(out PatchedSQL);
        public string GetQueryBaseSQL(string QueryName) => GetQueryElement(QueryName).GetQueryBaseSQL();
        public string GetQueryFullTextSQL(string QueryName) => GetQueryElement(QueryName).GetQueryFullTextSQL();
        public string GetQueryPatchedSQL(string QueryName) => GetQueryElement(QueryName).GetQueryPatchedSQL();
        public void SaveQueryPropertyValues(string QueryName, QueryPropertyValues PropertyValues) => GetQueryElement(QueryName).SaveQueryPropertyValues(PropertyValues);

        internal void RefreshQueries()
        {
            if (Database == null)
                return;

            Database.QueryDefs.Refresh();

            // As in RefreshTables, the cache is emptied first, so a failure in GetQueryNames
            // leaves it empty.
            FilteredQueryNames.Clear();

            FilteredQueryNames.AddRange(GetQueryNames());
        }

        internal DataTable CreateDataTableFromQuery(string queryName)
        {
            DataTable dt = new DataTable();

            using (QueryDef qd = GetQueryDef(queryName))
            {
                // Action and other non-record queries are executed and then reported through
                // NoRecordsException. Callers therefore get an exception even when the execution
                // succeeded.
                if (new[] { QueryDefTypeEnum.dbQDDL, QueryDefTypeEnum.dbQAction, QueryDefTypeEnum.dbQAppend, 
                    QueryDefTypeEnum.dbQCompound, QueryDefTypeEnum.dbQDelete, QueryDefTypeEnum.dbQMakeTable, 
                            QueryDefTypeEnum.dbQUpdate }.Contains((QueryDefTypeEnum)qd.Type) || !qd.ReturnsRecords)
                {
                    qd.Execute();
                    throw new NoRecordsException("Query does not return records.");
                }

                using (Recordset rs = qd.OpenRecordset())
                {

                    for (int i = 0; i < rs.Fields.Count; i++) //create columns
                    {
                        NetOffice.DAOApi.Field fld = rs.Fields[i];

                        Type t = null;

                        switch ((NetOffice.DAOApi.Enums.DataTypeEnum)fld.Type)
                        {
                            case DataTypeEnum.dbInteger:
                            case DataTypeEnum.dbLong:
                            case DataTypeEnum.dbCurrency:
                            case DataTypeEnum.dbSingle:
                            case DataTypeEnum.dbDouble:
                            case DataTypeEnum.dbBigInt:
                            case DataTypeEnum.dbNumeric:
                            case DataTypeEnum.dbDecimal:
                            case DataTypeEnum.dbFloat:
                            case DataTypeEnum.dbComplexInteger:
                            case DataTypeEnum.dbComplexLong:
                            case DataTypeEnum.dbComplexSingle:
                            case DataTypeEnum.dbComplexDouble:
                            case DataTypeEnum.dbComplexDecimal:
                                // Every numeric DAO type, currency and decimal included, becomes a
                                // Double column. All other types, such as dates and text, become
                                // string columns, and every column allows nulls.
                                t = typeof(Double);
                                break;
                            default:
                                t = typeof(string);
                                break;
                        }

                        DataColumn dc = new DataColumn(fld.Name, t);
                        dc.AllowDBNull = true;
                        dt.Columns.Add(dc);
                    }
                    while (!rs.EOF)
                    {
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < rs.Fields.Count; i++)
                        {
                            NetOffice.DAOApi.Field fld = rs.Fields[i];
                            // Values are copied by field name into the column created above with
                            // the same name.
                            dr[fld.Name] = fld.Value;
                        }
                        dt.Rows.Add(dr);
                        rs.MoveNext();
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// The database is released only when disposing is true; the finalizer path just marks the
        /// object as disposed.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (Database != null)
                    {
                        SetDatabase(null);
                    }
                }
                this.IsDisposed = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the cleanup has already run.
            System.GC.SuppressFinalize(this);
        }

        ~DatabaseProxy()
        {
            Dispose(false);
        }

        #endregion

        #region events
        public event EventHandler<EventArgs> DatabaseChanged;
        /// <summary>
        /// Called synchronously from SetDatabase, on the caller's thread.
        /// </summary>
        private void OnDatabaseChanged(EventArgs args)
        {
            if (DatabaseChanged != null)
                DatabaseChanged(this, args);
        }

        #endregion

    }
}
