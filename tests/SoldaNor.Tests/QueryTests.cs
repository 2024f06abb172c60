/*
 * UI tests for the saved-query tree and the editor tabs, covering open, handling of queries
 * changed outside the editor, save, save as, rename, delete, run and properties. NewHost seeds the
 * queries qA, qB and qC; Click drives the tree with real mouse input through xdotool, and TreeMenu
 * and TabMenu press context menu items. Dialogs runs an action while a timer answers each modal
 * dialog it shows and records what it saw. Results are checked through editor titles and text,
 * tree nodes, status text and the SQL the proxy reads back. Some tests change Settings.Default
 * values to switch behaviour.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using SoldaNor.DockWindows;
using SoldaNor.Properties;
using Xunit;

namespace SoldaNor.Tests
{
    public class QueryTests : TestBase
    {
        [Fact]
        public void OpeningSavedQueriesShowsTheirFullTextWithComments()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    // The double-click opens qA. The single click only selects qB, which the
                    // tree's Open item then opens, so the tabs appear in that order.
                    Click(host, "qA", clicks: 2);
                    Click(host, "qB");
                    TreeMenu(host, "Open");
                    Assert.Equal(new[] { "qA", "qB" }, host.Editors.Select(e => e.Title));
                    // The full text is loaded, including the leading comment line, and the new
                    // editor counts as unmodified.
                    Assert.Equal(CommentedSql, host.Editors[0].Editor.Text);
                    Assert.False(host.Editors[0].Editor.Modified);
                });
            }
        }

        [Fact]
        public void QueryEditedOutsideAsksWhichCopyOrTakesTheEditorsBySetting()
        {
            using (EditorHost host = NewHost())
            {
                // Rewrites all three queries through DAO before the editor opens any of them, so
                // the database and the editor's copy differ.
                using (var db = new NetOffice.DAOApi.Database(host.DatabasePath))
                {
                    db.QueryDefs["qA"].SQL = "SELECT Name, City FROM Customers";
                    db.QueryDefs["qB"].SQL = "SELECT ID FROM Customers";
                    db.QueryDefs["qC"].SQL = "SELECT ID, City FROM Customers";
                }
                Ui.Run(() =>
                {
                    // Choosing "Access's Copy" loads the database's text and leaves the editor
                    // marked modified.
                    List<DialogAnswer> seen = Dialogs(() => Click(host, "qA", clicks: 2), PressButton("Access's Copy"));
                    Assert.Equal("Compare Queries", Assert.Single(seen).Title);
                    Assert.Equal("SELECT Name, City FROM Customers", host.Editors[0].Editor.Text);
                    Assert.True(host.Editors[0].Editor.Modified);

                    // The prompt shows the SQL from the database. Cancel opens no editor, so only
                    // qA's tab remains.
                    seen = Dialogs(() => Click(host, "qC", clicks: 2), Ui.Press(DialogResult.Cancel));
                    Assert.Contains("SELECT ID, City FROM Customers", Assert.Single(seen).Text);
                    Assert.Single(host.Editors);

                    // With this setting on, no dialog appears and qB opens with its seeded text
                    // rather than the text written through DAO.
                    Settings.Default.ConflictingChangesChooseEditor = true;
                    Assert.Empty(Dialogs(() => Click(host, "qB", clicks: 2)));
                    Assert.Equal("SELECT Name FROM Customers", host.Editors[1].Editor.Text);
                });
            }
        }

        [Fact]
        public void SaveOverwritesASavedQueryAndNamesANewOne()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    Click(host, "qA", clicks: 2);
                    SQLEditorView editor = host.Editors.Single();
                    // qA is already a saved query, so Save overwrites it without asking for a name
                    // and clears Modified.
                    Type(editor, "-- names\nSELECT Name FROM Customers");
                    host.Menu("Save");
                    Assert.Equal("-- names\nSELECT Name FROM Customers", host.Proxy.GetQueryFullTextSQL("qA"));
                    Assert.False(editor.Editor.Modified);

                    host.Menu("New");
                    SQLEditorView added = host.Editors.Last();
                    Type(added, "SELECT City FROM Customers");
                    // The answer for the name prompt is set up before Save; asked is read only
                    // after Save has returned.
                    DialogAnswer asked = Ui.Answer(EnterName("qNew"));
                    host.Menu("Save");
                    Assert.Equal("Save query as", asked.Title);
                    // Saving under a new name retitles the tab, stores the SQL and adds a node to
                    // the tree.
                    Assert.Equal("qNew", added.Title);
                    Assert.Equal("SELECT City FROM Customers", host.Proxy.GetQueryFullTextSQL("qNew"));
                    Assert.Contains("qNew", Tree(host).AllNodes.Select(n => n.ToString()));
                    Assert.Contains("The query was saved.", host.StatusText);
                });
            }
        }

        [Fact]
        public void SaveReportsBlankTooLongAndTakenNamesAndSavesNothing()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    // Whitespace alone counts as no query: Save shows no dialog and reports in the
                    // status text.
                    Type(editor, " \n ");
                    Assert.Empty(Dialogs(() => host.Menu("Save")));
                    Assert.Contains("Please enter a query", host.StatusText);

                    // "SELECT Name, City FROM Customers" is 32 characters, over the limit of 20.
                    // The message gives both numbers and no name prompt appears.
                    Settings.Default.MaximumQuerySize = 20;
                    Type(editor, "SELECT Name, City FROM Customers");
                    Assert.Empty(Dialogs(() => host.Menu("Save")));
                    Assert.Contains("Query 'Query1' is too long (32 characters). Limit query to 20 characters.", host.StatusText);

                    Settings.Default.MaximumQuerySize = 64000;
                    // The larger limit lets Save reach the name prompt, where the name of the
                    // existing query qB is refused.
                    Assert.Single(Dialogs(() => host.Menu("Save"), EnterName("qB")));
                    Assert.Contains("a query with that name already exists", host.StatusText);

                    // None of the refused saves changed anything: the tab keeps its title and
                    // Modified flag, Query1 doesn't exist, and qB keeps its text.
                    Assert.Equal("Query1", editor.Title);
                    Assert.True(editor.Editor.Modified);
                    Assert.False(host.Proxy.QueryExists("Query1"));
                    Assert.Equal("SELECT Name FROM Customers", host.Proxy.GetQueryFullTextSQL("qB"));
                    Assert.DoesNotContain("The query was saved.", host.StatusText);

                    Assert.Single(Dialogs(() => host.Menu("Save"), EnterName("")));
                    Assert.DoesNotContain("The query was saved.", host.StatusText);
                    // Counts MSysProps rows whose Object is empty and expects none, so the refused
                    // blank name left no row there.
                    using (var db = new NetOffice.DAOApi.Database(host.DatabasePath))
                    using (var rows = db.CreateQueryDef("", "SELECT COUNT(*) AS N FROM MSysProps WHERE Object = ''").OpenRecordset())
                        Assert.Equal(0, rows.Fields["N"].Value);
                });
            }
        }

        [Fact]
        public void SaveAsCopiesTheSelectedQueryUnderANewName()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    Click(host, "qA");
                    // Save As works on the selected query without opening it. The copy gets the
                    // full commented text and the original is left as it was.
                    Assert.Single(Dialogs(() => TreeMenu(host, "Save As..."), EnterName("qCopy")));
                    Assert.Equal(CommentedSql, host.Proxy.GetQueryFullTextSQL("qCopy"));
                    Assert.Equal(CommentedSql, host.Proxy.GetQueryFullTextSQL("qA"));
                    Assert.Contains("qCopy", Tree(host).AllNodes.Select(n => n.ToString()));

                    Assert.Single(Dialogs(() => TreeMenu(host, "Save As..."), EnterName("qB")));
                    Assert.Contains("There was a problem the provided query name", host.StatusText);
                    // "QB" differs from qB only in case. The test expects the engine's own error
                    // for it rather than the name-check message shown for qB.
                    Assert.Single(Dialogs(() => TreeMenu(host, "Save As..."), EnterName("QB")));
                    Assert.Contains("Error: Object 'QB' already exists.", host.StatusText);
                    Assert.Equal("SELECT Name FROM Customers", host.Proxy.GetQueryFullTextSQL("qB"));
                });
            }
        }

        [Fact]
        public void RenameInTheTreeOrFromTheEditorTabRenamesQueryNodeAndTab()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    // qA is opened first, so renaming it must also retitle its tab.
                    Click(host, "qA", clicks: 2);
                    Click(host, "qA");
                    TreeMenu(host, "Rename");
                    // Edits the node's label in place: ctrl+a selects the old text, the new name
                    // is typed, and Return commits it.
                    Xdo("key ctrl+a type qRenamed");
                    Xdo("key Return");

                    Click(host, "qB", clicks: 2);
                    Assert.Single(Dialogs(() => TabMenu(host.Editors[1], "Rename..."), EnterName("qB2")));

                    Assert.Equal(new[] { "qRenamed", "qB2" }, host.Editors.Select(e => e.Title));
                    // Expected in name order: the renamed queries together with the untouched qC.
                    Assert.Equal(new[] { "qB2", "qC", "qRenamed" }, TopNodes(host));
                    Assert.Equal(CommentedSql, host.Proxy.GetQueryFullTextSQL("qRenamed"));
                    Assert.True(host.Proxy.QueryExists("qB2"));
                    Assert.False(host.Proxy.QueryExists("qA") || host.Proxy.QueryExists("qB"));
                });
            }
        }

        [Fact]
        public void RenameTheEngineRefusesIsReportedAndTheOldNameStays()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    Click(host, "qA", clicks: 2);
                    Click(host, "qA");
                    TreeMenu(host, "Rename");
                    // The engine refuses a name that is already taken, and its message appears in
                    // the status text.
                    Xdo("key ctrl+a type qB");
                    Xdo("key Return");
                    Assert.Contains("Object 'qB' already exists.", host.StatusText);
                    Click(host, "qA");
                    TreeMenu(host, "Rename");
                    // Clearing the label and committing gives the empty-name error.
                    Xdo("key ctrl+a key BackSpace Return");
                    Assert.Contains("'' isn't a valid name.", host.StatusText);

                    // Customers is a table in the database, so renaming a query to it conflicts as
                    // well.
                    Assert.Single(Dialogs(() => TabMenu(host.Editors[0], "Rename..."), EnterName("Customers")));
                    Assert.Contains("Object 'Customers' already exists.", host.StatusText);

                    // After all three refusals, the tab title, the tree and the stored SQL are
                    // unchanged.
                    Assert.Equal("qA", host.Editors[0].Title);
                    Assert.Equal(new[] { "qA", "qB", "qC" }, TopNodes(host));
                    Assert.Equal(CommentedSql, host.Proxy.GetQueryFullTextSQL("qA"));
                    Assert.Equal("SELECT Name FROM Customers", host.Proxy.GetQueryFullTextSQL("qB"));
                });
            }
        }

        [Fact]
        public void DeleteAsksOnceAndClosesTheDeletedQuerysEditor()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    Click(host, "qA", clicks: 2);
                    // The editor is left modified on purpose. Deleting must still ask only the
                    // single delete question and no save question.
                    Type(host.Editors[0], "SELECT Name FROM Customers");
                    Click(host, "qA");
                    // Answering No keeps both the query and its open editor.
                    DialogAnswer asked = Assert.Single(Dialogs(() => TreeMenu(host, "Delete"), Ui.Press(DialogResult.No)));
                    Assert.Contains("delete the 'qA' query", asked.Text);
                    Assert.True(host.Proxy.QueryExists("qA"));
                    Assert.Single(host.Editors);

                    Assert.Single(Dialogs(() => TreeMenu(host, "Delete"), Ui.Press(DialogResult.Yes)));
                    Assert.False(host.Proxy.QueryExists("qA"));
                    Assert.Empty(host.Editors);
                    Assert.Contains("The query was deleted.", host.StatusText);

                    Click(host, "qB");
                    // Ctrl+click adds qC to the selection. One confirmation lists both names,
                    // separated by CRLF.
                    Click(host, "qC", control: true);
                    asked = Assert.Single(Dialogs(() => TreeMenu(host, "Delete"), Ui.Press(DialogResult.Yes)));
                    Assert.Contains("qB\r\nqC", asked.Text);
                    Assert.Empty(TopNodes(host));
                    Assert.False(host.Proxy.QueryExists("qB") || host.Proxy.QueryExists("qC"));
                });
            }
        }

        [Fact]
        public void DeleteTheEngineRefusesIsReportedAndTheRestAreDeleted()
        {
            using (EditorHost host = NewHost())
            {
                using (var db = new NetOffice.DAOApi.Database(host.DatabasePath))
                    db.QueryDefs.Delete("qA");
                Ui.Run(() =>
                {
                    Click(host, "qA");
                    Click(host, "qB", control: true);
                    Assert.Single(Dialogs(() => TreeMenu(host, "Delete"), Ui.Press(DialogResult.Yes)));
                    // qA's failure is reported, qB is still deleted, and the tree keeps qA and qC.
                    Assert.Contains("There was a problem deleting the query 'qA'.", host.StatusText);
                    Assert.False(host.Proxy.QueryExists("qB"));
                    Assert.Equal(new[] { "qA", "qC" }, TopNodes(host));
                });
            }
        }

        [Fact]
        public void RunHandsTheQueryToTheHostOrShowsItsRowsInTheResultsGrid()
        {
            using (EditorHost host = NewHost())
            {
                List<string> runs = new List<string>();
                // Records name, SQL and the modified flag for each run the editor hands to the
                // host.
                host.Editor.RunButtonClicked += (name, sql, modified) => runs.Add(name + "|" + sql + "|" + modified);
                Ui.Run(() =>
                {
                    // qAdd is an action query that returns no rows, and qBad refers to a missing
                    // table.
                    host.Proxy.SavePatchedSQL("qAdd", "INSERT INTO Customers (Name, City) VALUES ('Cy', 'Oslo')");
                    host.Proxy.SavePatchedSQL("qBad", "SELECT * FROM NoSuchTable");
                    Click(host, "qA");
                    TreeMenu(host, "Run");
                    Click(host, "qB", clicks: 2);
                    TabMenu(host.Editors[0], "Run");
                    // A run from the tree passes an empty SQL string ("qA||False"), while a run
                    // from an open tab passes the editor's text.
                    Assert.Equal(new[] { "qA||False", "qB|SELECT Name FROM Customers|False" }, runs);
                    Assert.Contains("The query has been run.", host.StatusText);

                    // With the grid setting on, runs show their rows in ResultsGrid, and the count
                    // of 2 checked below confirms the event isn't raised.
                    Settings.Default.ShowResultsInGrid = true;
                    Click(host, "qAdd");
                    TreeMenu(host, "Run");
                    Assert.Contains("No records returned.", host.StatusText);
                    Click(host, "qBad");
                    TreeMenu(host, "Run");
                    // TrimEnd makes the check ignore trailing whitespace after the engine's
                    // message.
                    Assert.EndsWith("no such table: NoSuchTable", host.StatusText.TrimEnd());
                    Click(host, "qA");
                    TreeMenu(host, "Run");
                    DataGridView grid = Ui.AllControls(host.Window<ResultsGrid>()).OfType<DataGridView>().Single();
                    Assert.True(host.Window<ResultsGrid>().Visible);
                    // Cy is in the grid because the qAdd run above inserted that row.
                    Assert.Equal(new[] { "Ann", "Bob", "Cy" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value));
                    Assert.Equal(2, runs.Count);
                });
            }
        }

        [Fact]
        public void RunningSeveralQueriesAsksFirstAndStopsAfterAFailureOnRequest()
        {
            using (EditorHost host = NewHost())
            {
                List<string> runs = new List<string>();
                // While set, the handler reports an error for each query it is given.
                bool fail = false;
                host.Editor.RunButtonClicked += (name, sql, modified) =>
                {
                    runs.Add(name);
                    if (fail)
                        host.Editor.ReportError(name + " failed");
                };
                Ui.Run(() =>
                {
                    Click(host, "qA");
                    Click(host, "qB", control: true);
                    Click(host, "qC", control: true);
                    // Three selected queries bring one confirmation listing them all; No runs
                    // none.
                    DialogAnswer asked = Assert.Single(Dialogs(() => TreeMenu(host, "Run"), Ui.Press(DialogResult.No)));
                    Assert.Contains("qA\r\nqB\r\nqC", asked.Text);
                    Assert.Empty(runs);

                    Assert.Single(Dialogs(() => TreeMenu(host, "Run"), Ui.Press(DialogResult.Yes)));
                    Assert.Equal(new[] { "qA", "qB", "qC" }, runs);

                    runs.Clear();
                    fail = true;
                    // The first dialog confirms the run. The second appears after qA fails, and
                    // answering Yes stops the rest, so only qA has run.
                    List<DialogAnswer> seen = Dialogs(() => TreeMenu(host, "Run"), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.Yes));
                    Assert.Equal(2, seen.Count);
                    Assert.Contains("Error while running query", seen[1].Text);
                    Assert.Equal(new[] { "qA" }, runs);
                    Assert.Contains("qA failed", host.StatusText);
                });
            }
        }

        [Fact]
        public void RunningAModifiedEditorAsksToSaveFirstUnlessAutoSaveIsOn()
        {
            using (EditorHost host = NewHost())
            {
                List<string> runs = new List<string>();
                host.Editor.RunButtonClicked += (name, sql, modified) => runs.Add(sql + "|" + modified);
                Ui.Run(() =>
                {
                    Click(host, "qA", clicks: 2);
                    SQLEditorView editor = host.Editors.Single();
                    Type(editor, "SELECT Name FROM Customers");
                    // Answering No to the save question neither runs the query nor saves it.
                    Assert.Single(Dialogs(() => TabMenu(editor, "Run"), Ui.Press(DialogResult.No)));
                    Assert.Empty(runs);
                    Assert.Contains("The query hasn't been saved.", host.StatusText);
                    Assert.Equal(CommentedSql, host.Proxy.GetQueryFullTextSQL("qA"));

                    // Yes saves first, so the run receives the new text with modified False.
                    Assert.Single(Dialogs(() => TabMenu(editor, "Run"), Ui.Press(DialogResult.Yes)));
                    Assert.Equal(new[] { "SELECT Name FROM Customers|False" }, runs);

                    // With auto-save on, the run saves and proceeds without asking.
                    Settings.Default.AutoSaveQueriesBeforeRunning = true;
                    Type(editor, "SELECT City FROM Customers");
                    Assert.Empty(Dialogs(() => TabMenu(editor, "Run")));
                    Assert.Equal("SELECT City FROM Customers|False", runs.Last());
                    Assert.Equal("SELECT City FROM Customers", host.Proxy.GetQueryFullTextSQL("qA"));
                });
            }
        }

        [Fact]
        public void PropertiesDialogShowsAndSavesDescriptionConnectStringAndReturnsRecords()
        {
            using (EditorHost host = NewHost())
            {
                Ui.Run(() =>
                {
                    // Only the description is stored beforehand; the dialog should show it.
                    host.Proxy.SaveQueryPropertyValues("qA", new QueryPropertyValues { Description = "All customers" });
                    Click(host, "qA");
                    DialogAnswer shown = Assert.Single(Dialogs(() => TreeMenu(host, "Properties"), FillProperties("Every customer", "ODBC;DSN=Remote", false, DialogResult.OK)));
                    Assert.Contains("All customers", shown.Text);
                    // With no ReturnsRecords value saved, the box first shows checked.
                    Assert.True(_ReturnsRecordsShown);
                    AssertProperties(host, "Every customer", "ODBC;DSN=Remote", false);

                    Click(host, "qA", clicks: 2);
                    // Cancel discards "Changed". The recorded text shows the saved values with the
                    // label between the two boxes, because Dialogs joins all control texts with
                    // "\n".
                    shown = Assert.Single(Dialogs(() => TabMenu(host.Editors[0], "Properties..."), FillProperties("Changed", "", true, DialogResult.Cancel)));
                    Assert.Contains("Every customer\nODBC connect string:\nODBC;DSN=Remote", shown.Text);
                    // The box now shows the false value saved by the first dialog.
                    Assert.False(_ReturnsRecordsShown);
                    AssertProperties(host, "Every customer", "ODBC;DSN=Remote", false);
                });
            }
        }

        /// <summary>
        /// Set inside the FillProperties callback and read after Dialogs returns.
        /// </summary>
        private bool _ReturnsRecordsShown;

        private Action<Form> FillProperties(string description, string connect, bool returnsRecords, DialogResult result)
        {
            return dialog =>
            {
                // Depends on control order: the first TextBox holds the description, the second
                // holds the connect string, and there is exactly one CheckBox.
                TextBox[] boxes = Ui.AllControls(dialog).OfType<TextBox>().ToArray();
                CheckBox returns = Ui.AllControls(dialog).OfType<CheckBox>().Single();
                _ReturnsRecordsShown = returns.Checked;
                boxes[0].Text = description;
                boxes[1].Text = connect;
                returns.Checked = returnsRecords;
                Ui.Press(result)(dialog);
            };
        }

        private static void AssertProperties(EditorHost host, string description, string connect, bool returnsRecords)
        {
            QueryPropertyValues values = host.Proxy.GetQueryElement("qA").GetQueryPropertyValues();
            // All three values are compared as one array, so a failure shows every value.
            Assert.Equal(new object[] { description, connect, returnsRecords }, new object[] { values.Description, values.ODBCConnectString, values.ODBCReturnsRecords });
        }

        private const string CommentedSql = "-- every customer\nSELECT * FROM Customers";

        /// <summary>
        /// Seeds qA, qB and qC and activates the query panel. The pump lets it lay out before tests
        /// work out screen points from node bounds.
        /// </summary>
        private EditorHost NewHost()
        {
            EditorHost host = new EditorHost(NewDatabaseFile(Customers, CustomerRows));
            Ui.Run(() =>
            {
                host.Proxy.SavePatchedSQL("qA", CommentedSql);
                host.Proxy.SavePatchedSQL("qB", "SELECT Name FROM Customers");
                host.Proxy.SavePatchedSQL("qC", "SELECT City FROM Customers");
                host.Queries.Activate();
                Ui.Pump();
            });
            return host;
        }

        private static string[] TopNodes(EditorHost host)
        {
            // AllNodes includes nested nodes. A node whose parent has no parent sits directly
            // under the tree's root.
            return Tree(host).AllNodes.Where(n => n.Parent.Parent == null).Select(n => n.ToString()).ToArray();
        }

        private static void Type(SQLEditorView editor, string text)
        {
            editor.Editor.Focus();
            editor.Editor.Text = text;
            // Pumping lets the editor handle the change before callers check Modified or save.
            Ui.Pump();
        }

        private static TreeViewAdv Tree(EditorHost host)
        {
            return (TreeViewAdv)host.Queries.Controls.Find("TreeList", true)[0];
        }

        /// <summary>
        /// Clicks a top-level query node with the mouse, holding Ctrl to add it to the selection.
        /// </summary>
        private static void Click(EditorHost host, string name, bool control = false, int clicks = 1)
        {
            TreeViewAdv tree = Tree(host);
            TreeNode item = ((System.Windows.Forms.TreeView)tree).Nodes.Cast<TreeNode>().First(n => n.Text == name);
            // A point 5 pixels inside the node's left edge and halfway down it, in screen
            // coordinates for xdotool.
            Point p = tree.PointToScreen(new Point(item.Bounds.X + 5, item.Bounds.Y + item.Bounds.Height / 2));
            // For example, point (100,200) with clicks 2 gives "mousemove 100 200 click --repeat 2
            // --delay 50 1". With control, "keydown ctrl " comes before click and " keyup ctrl" is
            // added at the end.
            Xdo(string.Format("mousemove {0} {1} {2}click --repeat {3} --delay 50 1{4}",
                p.X, p.Y, control ? "keydown ctrl " : "", clicks, control ? " keyup ctrl" : ""));
        }

        /// <summary>
        /// Runs xdotool (real mouse and keys) while the UI thread keeps handling messages.
        /// </summary>
        internal static void Xdo(string args)
        {
            // UseShellExecute false starts xdotool directly and gives a Process object to wait on.
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
            {
                // Pumping instead of blocking lets the form handle the input events as they
                // arrive, including modal dialogs they open.
                while (!p.HasExited)
                    Ui.Pump();
            }
            // One more pump handles messages queued by the last input events.
            Ui.Pump();
        }

        /// <summary>
        /// Clicks an item of the tree's context menu; the right-click that opens it focuses the tree.
        /// </summary>
        private static void TreeMenu(EditorHost host, string text)
        {
            Tree(host).Focus();
            Ui.Pump();
            // Items[text] looks an item up by its Name, so each tree menu item's Name must equal
            // the text tests pass in.
            Tree(host).ContextMenuStrip.Items[text].PerformClick();
            Ui.Pump();
        }

        private static void TabMenu(SQLEditorView view, string text)
        {
            view.Editor.Focus();
            Ui.Pump();
            // Unlike TreeMenu, this looks items up by their displayed Text and takes the first
            // match.
            view.TabPageContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();
            Ui.Pump();
        }

        private static Action<Form> EnterName(string name)
        {
            return dialog =>
            {
                // Finds the name box by control name anywhere in the dialog, then presses OK.
                dialog.Controls.Find("QueryNameTextbox", true)[0].Text = name;
                Ui.Press(DialogResult.OK)(dialog);
            };
        }

        private static Action<Form> PressButton(string text)
        {
            // Clicks the first button with that caption.
            return dialog => Ui.AllControls(dialog).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Runs act, answering the modal dialogs it shows in turn with answers (any beyond them are
        /// closed); returns what was seen of each.
        /// </summary>
        private static List<DialogAnswer> Dialogs(Action act, params Action<Form>[] answers)
        {
            List<DialogAnswer> seen = new List<DialogAnswer>();
            Form answering = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                // Timer ticks keep arriving while a modal dialog runs its own message loop, so
                // this handler is what answers each dialog.
                timer.Tick += (s, e) =>
                {
                    // Waits until the dialog now being answered has closed, so each dialog is
                    // recorded and answered once.
                    if (answering != null && answering.Visible)
                        return;
                    answering = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (answering == null)
                        return;
                    // Title plus the text of every control, joined with "\n", is what tests later
                    // search.
                    seen.Add(new DialogAnswer { Title = answering.Text, Text = string.Join("\n", Ui.AllControls(answering).Select(c => c.Text)) });
                    // The nth dialog gets answers[n-1]. For example, with two answers a third
                    // dialog would be closed unanswered.
                    if (seen.Count <= answers.Length)
                        answers[seen.Count - 1](answering);
                    else
                        answering.Close();
                };
                timer.Start();
                // act runs synchronously and the timer is disposed when it returns, so only
                // dialogs shown during act are answered.
                act();
            }
            return seen;
        }
    }
}
