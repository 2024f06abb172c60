using System;

namespace SoldaNor.Interfaces

{
    /// <summary>
    /// specifies required methods and events required for an object that
    /// can retrieve and save information about saved queries
    /// </summary>
    public interface IDatabaseProxy
    {
        /// <summary>
        /// Give an all purpose currently open database or mdw object
        /// </summary>
        /// <returns>object that can be used to query the db with</returns>
        object CurrentDb();

        /// <summary>
        /// event that is fired if the database is changed
        /// </summary>
        event EventHandler<System.EventArgs> DatabaseChanged;

        /// <summary>
        /// Free Resources
        /// </summary>
        void Dispose();

        /// <summary>
        /// if a query is edited outside of the SQL editor it will be found out when the editor is 
        /// activated. Once the
        /// editor knows the query has been edited externally it calls this method to check if the SQL
        /// returns 'fewer than 4 commas' error and patch it if needed along with telling if the query returns records or not
        /// </summary>
        /// <param name="QueryName">name of the query, usually come directly from the caption of the editor window</param>
        /// <param name="PatchedSQL">patched sql that 'fewer than four commas' errors have been fixed for</param>
        /// <returns>returns true if the execute flag is the database should be tried again to refresh the query</returns>
        bool EditedExternally(string QueryName, out string PatchedSQL);

        /// <summary>
        /// Gets a unique ID that can be used to reference the database outside its folder (for plugins)
        /// </summary>
        /// <returns></returns>
        string GetDatabaseID();

        /// <summary>
        /// get the SQL for the query without any patches applied
        /// </summary>
        /// <param name="QueryName">name of the query, usually come directly from the caption of the editor window</param>
        /// <returns>the actual SQL defining the query</returns>
        string GetQueryBaseSQL(string QueryName);

        /// <summary>
        /// get the SQL for the query regardless of any patches to make it work properly. This
        /// string will be used to initialize the SQL editor for the query
        /// </summary>
        /// <param name="QueryName">name of the query, usually come directly from the caption of the editor window</param>
        /// <returns>the actual SQL defining the query</returns>
        string GetQueryFullTextSQL(string QueryName);

        /// <summary>
        /// gets the patched SQL for the database. A patch might be applied if the query references other queries instand
        /// of tables and causes a fewer than four commas error.  If the query returns a Fewer than four commas
        /// error this method will return the patched SQL that fixes the problem, however it will not change the file
        /// because a non-NULL parameter was not passed to the flag saying the file should be patched
        /// </summary>
        /// <param name="QueryName">name of the query, usually come directly from the caption of the editor window</param>
        /// <returns>returns the SQL for the query with any patches to get it to run correctly</returns>
        string GetQueryPatchedSQL(string QueryName);

        /// <summary>
        /// Check if a saved query exists
        /// </summary>
        /// <param name="QueryName">query to check for</param>
        /// <returns>true if the query is found</returns>
        bool QueryExists(string QueryName);

        /// <summary>
        /// save a copy of the specified query under a new name
        /// </summary>
        /// <param name="OriginalQueryName">query to save</param>
        /// <param name="CopyName">name to save it as</param>
        /// <returns>true if saved</returns>
        bool SaveAs(string OriginalQueryName, string CopyName);

        /// <summary>
        /// save a patched version of an SQL statement
        /// </summary>
        /// <param name="QueryName">name of the query, usually come directly from the caption of the editor window</param>
        /// <param name="SQLToSave">patched sql that 'fewer than four commas' errors have been fixed for.</param>
        /// <param name="PropertyValues">dictionary of property values to save with the patched SQL</param>
        void SavePatchedSQL(string QueryName, string SQLToSave, QueryPropertyValues PropertyValues = null);

        /// <summary>
        /// if there are custom properties for a query saves it with the SQL, however an SQL patch isn't expected so the query is 
        /// NOT patched before saving like in SavePatchedSQL
        /// </summary>
        /// <param name="QueryName"></param>
        /// <param name="PropertyValues"></param>
        void SaveQueryPropertyValues(string QueryName, QueryPropertyValues PropertyValues);

        /// <summary>
        /// Sets the currently open database
        /// </summary>
        /// <param name="value">Database</param>
        void SetDatabase(object value);

        /// <summary>
        /// check if a table name registers in the currently opened database
        /// </summary>
        /// <param name="TableName">table name to look for</param>
        /// <returns>true if the table is registered in the current database</returns>
        bool TableExists(string TableName);
    }
}
