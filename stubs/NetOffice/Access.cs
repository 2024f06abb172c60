// Stands in for NetOffice.AccessApi (Microsoft Access's Application as an add-in sees it) and its Enums and Tools namespaces.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NetOffice.DAOApi;

namespace NetOffice.AccessApi
{
    public interface _Application
    {
    }

    /// <summary>
    /// The host in place of Access: the database it has open and the procedures Run can call,
    /// which the host registers by name in Procedures.
    /// </summary>
    public class Application : _Application, IDisposable
    {
        private readonly string _DatabasePath;

        public Application(Database database)
        {
            _DatabasePath = database.Name;
        }

        public Dictionary<string, Action> Procedures { get; } = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A new Database object on the open file, as Access gives one per call.</summary>
        public Database CurrentDb()
        {
            return new Database(_DatabasePath);
        }

        public void Run(string procedure)
        {
            if (!Procedures.TryGetValue(procedure, out Action action))
                throw new COMException("Microsoft Access cannot find the procedure '" + procedure + "'.");
            action();
        }

        public void Dispose()
        {
        }
    }
}

namespace NetOffice.AccessApi.Enums
{
    /// <summary>Access's object types (the add-in imports this namespace).</summary>
    public enum AcObjectType
    {
        acTable = 0, acQuery = 1
    }
}

namespace NetOffice.AccessApi.Tools
{
    /// <summary>Base of an Access COM add-in; the add-in implements the add-in interfaces itself.</summary>
    public class COMAddin
    {
    }
}
