/*
 * Tests the database layer on files made by NewDatabaseFile: the Queries and Tables tree windows
 * of an EditorHost, the comment and patch helpers in HelperMethods, query properties that spill
 * into a side table, new query names, queries saved with comments, running queries into a
 * DataTable, and the stored database ID. Queries are written through a DAO Database. Results are
 * checked through the program's DatabaseProxy or read straight from the file with SQLite via
 * Scalar. Steps that touch controls or the proxy run inside Ui.Run, and tree checks read the
 * TreeViewAdv control named TreeList.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Mono.Data.Sqlite;
using NetOffice.DAOApi;
using SoldaNor.Classes;
using SoldaNor.Properties;
using Xunit;

namespace SoldaNor.Tests
{
    /// <summary>
    /// NewDatabaseFile, Customers and CustomerRows are used unqualified, so they come from
    /// TestBase.
    /// </summary>
    public class DatabaseTests : TestBase
    {
        /// <summary>
        /// Find with searchAllChildren true also searches nested controls; indexing [0] throws if
        /// no control is named TreeList.
        /// </summary>
        private static TreeViewAdv TreeList(SoldaNor.DockWindows.TreeView window)
        {
            return (TreeViewAdv)window.Controls.Find("TreeList", true)[0];
        }

        /// <summary>
        /// A row counts as top-level when its parent carries no Tag; each row's Tag is the model
        /// Node, whose Text and Image the tests check.
        /// </summary>
        private static Node[] TopLevel(SoldaNor.DockWindows.TreeView window)
        {
            return TreeList(window).AllNodes.Where(n => n.Parent.Tag == null).Select(n => (Node)n.Tag).ToArray();
        }

        /// <summary>
        /// First throws if no row has that text, so the name must already be in the tree when this
        /// is called.
        /// </summary>
        private static void Expand(SoldaNor.DockWindows.TreeView window, string name)
        {
            // Reading the nodes makes the tree show the model's pending changes first.
            TreeList(window).AllNodes.First(n => n.ToString() == name);
            ((System.Windows.Forms.TreeView)TreeList(window)).Nodes.Cast<TreeNode>().First(n => n.Text == name).Expand();
        }

        /// <summary>
        /// Matches on the parent's text alone, so columns under two parents with the same name
        /// would be mixed together.
        /// </summary>
        private static string[] Children(SoldaNor.DockWindows.TreeView window, string name)
        {
            return TreeList(window).AllNodes.Where(n => n.Parent.ToString() == name).Select(n => n.ToString()).ToArray();
        }

        /// <summary>
        /// Runs act on the UI thread with the program's DatabaseProxy from a new kernel, on the file.
        /// </summary>
        private static void WithProxy(string path, Action<DatabaseProxy> act)
        {
            Ui.Run(() =>
            {
                // The kernel is disposed as soon as act returns, so all work with the proxy must
                // happen inside act.
                using (NinjectKernel kernel = new NinjectKernel())
                {
                    DatabaseProxy proxy = kernel.Get<DatabaseProxy>();
                    // SetDatabase runs before act, so act always sees the file at path.
                    proxy.SetDatabase(new Database(path));
                    act(proxy);
                }
            });
        }

        /// <summary>
        /// Disposes the new QueryDef at once and the Database at the end, so this write leaves
        /// nothing open in the test.
        /// </summary>
        private static void SaveQuery(string path, string name, string sql)
        {
            using (Database db = new Database(path))
                db.CreateQueryDef(name, sql).Dispose();
        }

        /// <summary>
        /// Returns the first column of the first row. COUNT(*) comes back from SQLite as a long,
        /// which is why the asserts compare with 1L and 0L. For CREATE TABLE the result is ignored.
        /// </summary>
        private static object Scalar(string path, string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Connecting should list one query and one table, each with an icon. After a table and a
        /// query are added behind the program's back, both the Refresh button in the Queries
        /// toolbar and F5 in the Tables tree should reread the names, which then appear in name
        /// order.
        /// </summary>
        [Fact]
        public void ConnectListsQueriesAndTablesWithIconsAndRefreshRereadsThem()
        {
            string path = NewDatabaseFile(Customers);
            SaveQuery(path, "qCities", "SELECT City FROM Customers");
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    Assert.Equal(new[] { "qCities" }, TopLevel(host.Queries).Select(n => n.Text));
                    Assert.Equal(new[] { "Customers" }, TopLevel(host.Tables).Select(n => n.Text));
                    Assert.All(TopLevel(host.Queries).Concat(TopLevel(host.Tables)), n => Assert.NotNull(n.Image));
                });

                // Changes made directly in the file, outside Ui.Run, so the trees can only show
                // them after a refresh.
                Scalar(path, "CREATE TABLE Accounts (ID INTEGER PRIMARY KEY)");
                SaveQuery(path, "qAll", "SELECT * FROM Customers");

                Ui.Run(() =>
                {
                    ((ToolStrip)host.Queries.Controls.Find("QueryMenu", true)[0]).Items["QMRefresh"].PerformClick();
                    TreeViewAdv tables = TreeList(host.Tables);
                    tables.Focus();
                    // OnKeyDown is protected, so reflection delivers F5 as if the key were typed;
                    // Ui.Pump then lets the trees finish before the asserts.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tables, new object[] { new KeyEventArgs(Keys.F5) });
                    Ui.Pump();
                    Assert.Equal(new[] { "qAll", "qCities" }, TopLevel(host.Queries).Select(n => n.Text));
                    Assert.Equal(new[] { "Accounts", "Customers" }, TopLevel(host.Tables).Select(n => n.Text));
                    Assert.All(TopLevel(host.Queries).Concat(TopLevel(host.Tables)), n => Assert.NotNull(n.Image));
                });
            }
        }

        /// <summary>
        /// Expanding a table shows its columns in table order. Expanding a SELECT query shows its
        /// output names, so City AS Town appears as Town.
        /// </summary>
        [Fact]
        public void ExpandingATableOrSelectQueryShowsItsColumns()
        {
            string path = NewDatabaseFile(Customers);
            SaveQuery(path, "qCities", "SELECT Name, City AS Town FROM Customers");
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    Expand(host.Tables, "Customers");
                    Expand(host.Queries, "qCities");
                    Ui.Pump();
                    Assert.Equal(new[] { "ID", "Name", "City" }, Children(host.Tables, "Customers"));
                    Assert.Equal(new[] { "Name", "Town" }, Children(host.Queries, "qCities"));
                    // Every row, top-level or column, is expected to have an image.
                    Assert.All(TreeList(host.Tables).AllNodes.Concat(TreeList(host.Queries).AllNodes), n => Assert.NotNull(((Node)n.Tag).Image));
                });
            }
        }

        /// <summary>
        /// Comment markers inside single-quoted strings, double-quoted names and bracketed names
        /// are kept as text. A line comment is removed together with its line break, so "[c--d] --
        /// tail\nFROM" becomes "[c--d] FROM". A block comment may span lines and leaves the spaces
        /// on both sides, which gives "t  WHERE".
        /// </summary>
        [Fact]
        public void RemoveCommentsDropsCommentsButNotTextInStringsOrNames()
        {
            Assert.Equal("SELECT '--a' AS x, \"/*b*/\" AS y, [c--d] FROM t  WHERE 1",
                HelperMethods.RemoveComments("SELECT '--a' AS x, \"/*b*/\" AS y, [c--d] -- tail\nFROM t /* block\nspanning */ WHERE 1"));
            // The CR LF after the head comment goes with it, while the line break before the
            // trailing block comment stays.
            Assert.Equal("SELECT 1\n", HelperMethods.RemoveComments("-- head\r\nSELECT 1\n/* end */"));
        }

        /// <summary>
        /// Null and whitespace-only strings are expected to compare equal, and a blank string is
        /// not equal to a non-blank one. Otherwise case, whitespace and comments are ignored, as
        /// the third pair shows.
        /// </summary>
        [Fact]
        public void StringsEqualNoWhitespaceIgnoresCaseWhitespaceAndComments()
        {
            Assert.True(HelperMethods.StringsEqualNoWhitespace(null, " \r\n"));
            Assert.False(HelperMethods.StringsEqualNoWhitespace("SELECT 1", " "));
            Assert.False(HelperMethods.StringsEqualNoWhitespace("", "SELECT 1"));
            Assert.True(HelperMethods.StringsEqualNoWhitespace("select a\nfrom t", "SELECT a -- the a\r\n  FROM /* all */ T"));
            Assert.False(HelperMethods.StringsEqualNoWhitespace("SELECT a FROM t", "SELECT b FROM t"));
        }

        [Fact]
        public void PatchCarriesCommentsOntoTheTextAndLeavesTextItCannotPatch()
        {
            string baseSql = "SELECT Name\nFROM Customers";
            string full = "-- names\nSELECT Name -- the name\nFROM Customers";
            // The patch records how full differs from baseSql, so PatchText can put the comments
            // back onto the comment-free text.
            string patch = HelperMethods.GetPatch(baseSql, full);

            Assert.Equal(full, HelperMethods.PatchText(baseSql, patch));
            // A null, empty or unreadable patch leaves the text as it is.
            Assert.Equal(baseSql, HelperMethods.PatchText(baseSql, null));
            Assert.Equal(baseSql, HelperMethods.PatchText(baseSql, ""));
            Assert.Equal(baseSql, HelperMethods.PatchText(baseSql, "not a patch"));
            // With no base text, GetPatch gives an empty patch.
            Assert.Equal("", HelperMethods.GetPatch("", full));
            // A patch taken from other SQL is expected to leave unrelated text untouched rather
            // than forcing its comments in.
            Assert.Equal("UPDATE Orders SET Total = 0 WHERE Closed", HelperMethods.PatchText("UPDATE Orders SET Total = 0 WHERE Closed", patch));
        }

        /// <summary>
        /// Values longer than MAX_QUERYDEF_PROP_SIZE are stored in the Description property as a
        /// "Ptr:" reference to a row in USysSoldaNorProperties. A value of exactly the limit stays
        /// in the property itself. GetProperty reads back the whole text either way.
        /// </summary>
        [Fact]
        public void LongPropertyValuesGoToThePropertiesTableAndReadBackWhole()
        {
            string path = NewDatabaseFile(Customers);
            SaveQuery(path, "qNames", "SELECT Name FROM Customers");
            string longText = "SELECT " + new string('x', HelperMethods.MAX_QUERYDEF_PROP_SIZE) + " FROM Customers";
            string limitText = new string('y', HelperMethods.MAX_QUERYDEF_PROP_SIZE);
            WithProxy(path, proxy =>
            {
                QueryDef queryDef = proxy.GetQueryDef("qNames");
                // Reads the stored property from a fresh QueryDef and bypasses GetProperty, so it
                // shows what the query actually holds.
                Func<object> raw = () => proxy.GetQueryDef("qNames").Properties.Cast<Property>().SingleOrDefault(p => p.Name == "Description")?.Value;

                HelperMethods.SetProperty(proxy, queryDef, GlobalIdentifiers.DESCRIPTION, longText);
                Assert.StartsWith("Ptr:", (string)raw());
                Assert.Equal(longText, HelperMethods.GetProperty<string>(proxy, queryDef, GlobalIdentifiers.DESCRIPTION));

                HelperMethods.SetProperty(proxy, queryDef, GlobalIdentifiers.DESCRIPTION, longText + "2");
                Assert.Equal(longText + "2", HelperMethods.GetProperty<string>(proxy, queryDef, GlobalIdentifiers.DESCRIPTION));
                // After a second long value, only one Description row may remain in the side
                // table.
                Assert.Equal(1L, Scalar(path, "SELECT COUNT(*) FROM USysSoldaNorProperties WHERE PropertyName LIKE '%Description'"));

                HelperMethods.SetProperty(proxy, queryDef, GlobalIdentifiers.DESCRIPTION, limitText);
                Assert.Equal(limitText, raw());
                Assert.Equal(limitText, HelperMethods.GetProperty<string>(proxy, queryDef, GlobalIdentifiers.DESCRIPTION));

                HelperMethods.SetProperty(proxy, queryDef, GlobalIdentifiers.DESCRIPTION, longText);
                // The text after the four-character "Ptr:" prefix is the row ID, which is used
                // below to check that clearing the property also deletes the row.
                string pointer = (string)raw();
                HelperMethods.SetProperty(proxy, queryDef, GlobalIdentifiers.DESCRIPTION, null);
                Assert.Null(raw());
                Assert.Null(HelperMethods.GetProperty<string>(proxy, queryDef, GlobalIdentifiers.DESCRIPTION));
                Assert.Equal(0L, Scalar(path, "SELECT COUNT(*) FROM USysSoldaNorProperties WHERE ID = " + pointer.Substring(4)));
            });
        }

        /// <summary>
        /// Numbers fill the first gap not taken by a saved query or by a name passed in. Here
        /// Query1 and Query3 are saved, so the result is Query2, or Query4 when Query2 is passed.
        /// The pattern's {0} receives the number. A pattern that string.Format rejects ("Report
        /// {"), one with no placeholder ("Draft") and an empty pattern all fall back to QueryN.
        /// </summary>
        [Fact]
        public void GetNextNewNameSkipsSavedQueriesAndOpenTabs()
        {
            string path = NewDatabaseFile(Customers);
            SaveQuery(path, "Query1", "SELECT 1");
            SaveQuery(path, "Query3", "SELECT 3");
            WithProxy(path, proxy =>
            {
                Assert.Equal("Query2", proxy.GetNextNewName(new string[0]));
                Assert.Equal("Query4", proxy.GetNextNewName(new[] { "Query2" }));
                Settings.Default.NewQueryNamePattern = "Report {0}";
                Assert.Equal("Report 1", proxy.GetNextNewName(new string[0]));
                Settings.Default.NewQueryNamePattern = "Report {";
                Assert.Equal("Query2", proxy.GetNextNewName(new string[0]));
                Settings.Default.NewQueryNamePattern = "Draft";
                Assert.Equal("Query4", proxy.GetNextNewName(new[] { "Query2" }));
                Settings.Default.NewQueryNamePattern = "";
                Assert.Equal("Query2", proxy.GetNextNewName(new string[0]));
            });
        }

        /// <summary>
        /// SavePatchedSQL keeps comment-free base SQL in the query and still gives back the full
        /// text with comments. If the SQL is changed elsewhere, EditedExternally reports it and
        /// returns the new SQL with the old comments patched back on.
        /// </summary>
        [Fact]
        public void SavedQueryKeepsItsCommentsAndTellsWhenEditedElsewhere()
        {
            string path = NewDatabaseFile(Customers, CustomerRows);
            string full = "-- names\nSELECT Name, City /* both */\nFROM Customers";
            WithProxy(path, proxy =>
            {
                proxy.RefreshQueries();
                proxy.SavePatchedSQL("qPeople", full);
                Assert.Equal(full, proxy.GetQueryFullTextSQL("qPeople"));
                Assert.DoesNotContain("--", proxy.GetQueryBaseSQL("qPeople"));
                Assert.DoesNotContain("/*", proxy.GetQueryBaseSQL("qPeople"));
                Assert.False(proxy.EditedExternally("qPeople", out string sql));
                Assert.Equal(full, sql);

                // A separate Database changes the SQL the way another program would. The full text
                // from the proxy stays the old version until it is saved again.
                using (Database db = new Database(path))
                    db.QueryDefs["qPeople"].SQL = "SELECT Name, City\nFROM Customers WHERE City = 'Oslo'";
                Assert.True(proxy.EditedExternally("qPeople", out sql));
                Assert.StartsWith("-- names\nSELECT Name, City", sql);
                Assert.Contains("/* both */", sql);
                Assert.EndsWith("WHERE City = 'Oslo'", sql);
                Assert.Equal(full, proxy.GetQueryFullTextSQL("qPeople"));

                // Saving the patched text puts the query back in step, so it no longer counts as
                // edited elsewhere.
                proxy.SavePatchedSQL("qPeople", sql);
                Assert.False(proxy.EditedExternally("qPeople", out sql));

                // SQL that is only a comment is refused by DAO with a COMException, and no qNote
                // query is left behind.
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => proxy.SavePatchedSQL("qNote", "-- only a note\n"));
                Assert.False(proxy.QueryExists("qNote"));
                Assert.Equal(new[] { "qPeople" }, proxy.FilteredQueryNames.Select(q => q.Name));
            });
        }

        /// <summary>
        /// A SELECT query's rows come back as a DataTable, with the integer ID typed as double. An
        /// action query returns no rows and throws NoRecordsException, yet its UPDATE still reaches
        /// the file.
        /// </summary>
        [Fact]
        public void CreateDataTableReadsSelectRowsAndRunsActionQueries()
        {
            string path = NewDatabaseFile(Customers, CustomerRows);
            SaveQuery(path, "qPeople", "SELECT ID, Name FROM Customers ORDER BY ID");
            SaveQuery(path, "qMove", "UPDATE Customers SET City = 'Moss'");
            WithProxy(path, proxy =>
            {
                DataTable table = proxy.CreateDataTableFromQuery("qPeople");
                Assert.Equal(new[] { typeof(double), typeof(string) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
                Assert.Equal(new object[] { 1.0, "Ann", 2.0, "Bob" }, table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));

                Assert.Throws<NoRecordsException>(() => proxy.CreateDataTableFromQuery("qMove"));
            });
            // Checked directly through SQLite after WithProxy has returned.
            Assert.Equal(2L, Scalar(path, "SELECT COUNT(*) FROM Customers WHERE City = 'Moss'"));
        }

        /// <summary>
        /// GetDatabaseID returns 32 lowercase hex digits kept in the file itself. A new proxy on
        /// the same path reads the same ID, while pointing the proxy at another file changes
        /// DatabaseID.
        /// </summary>
        [Fact]
        public void DatabaseIdIsStoredInTheFileAndStaysAcrossReopen()
        {
            string path = NewDatabaseFile(Customers);
            string first = null;
            WithProxy(path, proxy =>
            {
                first = proxy.GetDatabaseID();
                Assert.Matches("^[0-9a-f]{32}$", first);
                Assert.Equal(new[] { "Customers" }, proxy.GetTableNames().Select(t => t.Name));
                proxy.SetDatabase(new Database(NewDatabaseFile()));
                Assert.NotEqual(first, proxy.DatabaseID);
            });
            WithProxy(path, proxy => Assert.Equal(first, proxy.GetDatabaseID()));
        }
    }
}
