// Stands in for Microsoft Access, the program that hosts SoldaNor: it opens a database, loads the
// add-in and its ribbon, and runs the form that holds the Editor2 control.
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using NetOffice.DAOApi;
using NetOffice.DAOApi.Enums;
using NetOffice.OfficeApi;
using NetOffice.OfficeApi.Native;
using NetOffice.Tools;
using SoldaNor;

namespace AccessHost
{
    /// <summary>
    /// The host's window: the add-in's ribbon tab and buttons, read from its ribbon XML.
    /// </summary>
    class HostForm : Form, IRibbonUI
    {
        /// <summary>
        /// The ribbon callbacks are invoked on this add-in by reflection; it is connected in the
        /// constructor and disconnected after the form closes.
        /// </summary>
        private readonly ComButtonAddin _Addin = new ComButtonAddin();
        private readonly NetOffice.AccessApi.Application _App;
        /// <summary>
        /// A tab strip stands in for the ribbon; the add-in's tab is added to it or removed from it
        /// as the visibility callback answers.
        /// </summary>
        private readonly TabControl _Ribbon = new TabControl { Dock = DockStyle.Top, Height = 90 };
        private TabPage _Tab;
        /// <summary>
        /// Method named by the tab's getVisible attribute; null when the XML has none, which leaves
        /// the tab always shown.
        /// </summary>
        private string _GetVisible;

        public HostForm(string databasePath)
        {
            Text = "Access - " + Path.GetFileName(databasePath);
            Size = new Size(1000, 700);
            Controls.Add(_Ribbon);
            _App = new NetOffice.AccessApi.Application(new Database(databasePath));
            // Registers SoldaNorOpen under a key made of the add-in assembly's folder and the name
            // SoldaNor.SoldaNorOpen, so the application can reach it through that key.
            _App.Procedures[Path.Combine(Path.GetDirectoryName(typeof(ComButtonAddin).Assembly.Location), "SoldaNor.SoldaNorOpen")] = SoldaNorOpen;

            // OnConnection takes its custom array by ref, so a variable holding an empty array is
            // passed; OnDisconnection below does the same.
            Array custom = new object[0];
            _Addin.OnConnection(_App, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);
            XNamespace ns = "http://schemas.microsoft.com/office/2006/01/customui";
            XElement customUI = XElement.Parse(_Addin.GetCustomUI("Microsoft.Access.Database"));
            // Only the first tab element is built, and First throws when the XML has none.
            XElement tab = customUI.Descendants(ns + "tab").First();
            _Tab = new TabPage((string)tab.Attribute("label")) { Name = (string)tab.Attribute("id") };
            _GetVisible = (string)tab.Attribute("getVisible");
            foreach (XElement button in tab.Descendants(ns + "button"))
            {
                Button control = new Button { Text = (string)button.Attribute("label"), Name = (string)button.Attribute("id"), AutoSize = true, Location = new Point(8, 8) };
                string onAction = (string)button.Attribute("onAction");
                // Each button's click calls its onAction method with a RibbonControl carrying the
                // button's id.
                control.Click += (s, e) => Callback(onAction, control.Name);
                _Tab.Controls.Add(control);
            }
            // onLoad gets the form itself as the IRibbonUI, so the add-in can later call
            // InvalidateControl and ActivateTab on it.
            Callback((string)customUI.Attribute("onLoad"), null, this);
            InvalidateControl(_Tab.Name);
        }

        /// <summary>
        /// Calls the add-in method the ribbon XML names, as Office does.
        /// </summary>
        private object Callback(string name, string controlId, object argument = null)
        {
            // GetMethod finds the public method by name, and each method is invoked with exactly
            // one argument: the given one, or a RibbonControl with the control id.
            object arg = argument ?? new RibbonControl(controlId);
            return typeof(ComButtonAddin).GetMethod(name).Invoke(_Addin, new[] { arg });
        }

        public void InvalidateControl(string ControlID)
        {
            // Example: a getVisible callback returning false removes the tab; returning true adds
            // it only when it is missing, so repeated invalidations never add it twice.
            bool visible = _GetVisible == null || (bool)Callback(_GetVisible, ControlID);
            if (visible && !_Ribbon.TabPages.Contains(_Tab))
                _Ribbon.TabPages.Add(_Tab);
            else if (!visible)
                _Ribbon.TabPages.Remove(_Tab);
        }

        public void ActivateTab(string ControlID)
        {
            if (_Ribbon.TabPages.Contains(_Tab))
                _Ribbon.SelectedTab = _Tab;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Array custom = new object[0];
            _Addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The add-in's procedure: opens the form that holds the editor.
        /// </summary>
        private void SoldaNorOpen()
        {
            // Each call opens another editor form owned by the host window.
            new EditorForm(_App).Show(this);
        }

        class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id) { Id = id; }
            public string Id { get; private set; }
        }
    }

    /// <summary>
    /// The form holding the Editor2 control; it answers the control's events as Access does.
    /// </summary>
    class EditorForm : Form
    {
        private readonly NetOffice.AccessApi.Application _App;
        private Editor2 _Editor;

        public EditorForm(NetOffice.AccessApi.Application app)
        {
            _App = app;
            Text = "SQL Editor";
            Size = new Size(900, 600);
            CreateEditor();
        }

        private void CreateEditor()
        {
            _Editor = new Editor2 { Dock = DockStyle.Fill };
            // Only the query name is used; the SQL text and the modified flag are ignored, and the
            // saved query is run.
            _Editor.RunButtonClicked += (name, sql, modified) => RunQuery(name);
            _Editor.OpenTable += name => ShowRows(name, "SELECT * FROM [" + name + "]");
            // The rebuild is posted with BeginInvoke, so it runs after the old control's event
            // handler has returned.
            _Editor.LicenseInstalled += () => BeginInvoke(new Action(RecreateEditor));
            Controls.Add(_Editor);
            // The control is added to the form before it is given the current database.
            _Editor.InitializeAddIn(_App.CurrentDb());
            ResizeEditor();
        }

        private void RecreateEditor()
        {
            Editor2 old = _Editor;
            Controls.Remove(old);
            old.CleanupAddIn();
            old.Dispose();
            CreateEditor();
        }

        private void ResizeEditor()
        {
            using (Graphics g = CreateGraphics())
            {
                // Converts pixels to twips at 1440 per inch: at 96 DPI, a client width of 800
                // pixels becomes 800 * 1440 / 96 = 12000.
                _Editor.ResizeControl((int)(ClientSize.Width * 1440 / g.DpiX), (int)(ClientSize.Height * 1440 / g.DpiY));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The constructor sets Size before CreateEditor, so a resize can arrive while _Editor
            // is still null.
            if (_Editor != null)
                ResizeEditor();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The form closes when the editor reports it is okay to close or the user answers Yes;
            // cleanup runs only then.
            e.Cancel = !_Editor.OkayToClose() && MessageBox.Show(this, _Editor.AskCloseWithoutSaving, _Editor.ApplicationTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes;
            if (!e.Cancel)
                _Editor.CleanupAddIn();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs a saved query: an action query is executed, a select shows its rows.
        /// </summary>
        private void RunQuery(string queryName)
        {
            try
            {
                using (Database db = _App.CurrentDb())
                using (QueryDef query = db.QueryDefs[queryName])
                {
                    QueryDefTypeEnum type = (QueryDefTypeEnum)query.Type;
                    // A query that returns records and whose type is select, crosstab, set
                    // operation or pass-through has its rows shown; every other query is executed.
                    if (query.ReturnsRecords && (type == QueryDefTypeEnum.dbQSelect || type == QueryDefTypeEnum.dbQCrosstab
                        || type == QueryDefTypeEnum.dbQSetOperation || type == QueryDefTypeEnum.dbQSQLPassThrough))
                        ShowRows(queryName, query.OpenRecordset());
                    else
                        query.Execute();
                }
            }
            catch (COMException e)
            {
                // Only COM exceptions are caught; their message goes to the editor's ReportError.
                _Editor.ReportError(e.Message);
            }
        }

        private void ShowRows(string title, string sql)
        {
            // A query definition with an empty name is a temporary DAO query that is not added to
            // the database.
            using (Database db = _App.CurrentDb())
            using (QueryDef query = db.CreateQueryDef("", sql))
            {
                ShowRows(title, query.OpenRecordset());
            }
        }

        private void ShowRows(string title, Recordset rs)
        {
            DataTable table = new DataTable();
            for (int i = 0; i < rs.Fields.Count; i++)
                table.Columns.Add(rs.Fields[i].Name);
            // The columns take the field names, and then each record's field values become one
            // row, until EOF.
            for (; !rs.EOF; rs.MoveNext())
                table.Rows.Add(Enumerable.Range(0, rs.Fields.Count).Select(i => rs.Fields[i].Value).ToArray());
            rs.Dispose();
            Form datasheet = new Form { Text = title, Size = new Size(600, 400) };
            datasheet.Controls.Add(new DataGridView { Dock = DockStyle.Fill, DataSource = table, ReadOnly = true });
            datasheet.Show(this);
        }
    }

    static class Program
    {
        /// <summary>
        /// AccessHost.exe database-file: opens (or creates) the database and shows the host window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Any argument count other than one prints the usage and exits with code 2.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: AccessHost.exe <database file>");
                Environment.Exit(2);
            }
            Application.EnableVisualStyles();
            Application.Run(new HostForm(Path.GetFullPath(args[0])));
        }
    }
}
