/*
 * Drives the editor window through its menus, dialogs and keys, and checks what a user would see:
 * query tabs and their names, the tree filters, undo and redo, commenting, find and replace, word
 * wrap, dropped names, tab switching, save prompts on close, the Status window, options, update
 * checks, the About box, the Window menu and the saved dock layout. Each test opens an EditorHost
 * on a database file and runs its steps inside Ui.Run. A modal dialog is answered by a Ui.Answer
 * callback registered before the action that opens it, and Ui.Pump lets queued UI work finish
 * before the asserts. Several tests change Settings.Default directly and read it back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Aga.Controls.Tree;
using NetOffice.DAOApi;
using ScintillaNET;
using SoldaNor.DockWindows;
using SoldaNor.Properties;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace SoldaNor.Tests
{
    public class EditorTests : TestBase
    {
        /// <summary>
        /// Same rule as the database tests: a row with no Tag on its parent is top-level, and its
        /// text is returned.
        /// </summary>
        private static string[] Roots(SoldaNor.DockWindows.TreeView window)
        {
            TreeViewAdv tree = (TreeViewAdv)window.Controls.Find("TreeList", true)[0];
            return tree.AllNodes.Where(n => n.Parent.Tag == null).Select(n => n.ToString()).ToArray();
        }

        /// <summary>
        /// Text must match the caption exactly; First throws if no control of type T has it.
        /// </summary>
        private static T Find<T>(Control parent, string text) where T : Control
        {
            return Ui.AllControls(parent).OfType<T>().First(c => c.Text == text);
        }

        /// <summary>
        /// Adds one character at a time with a pump after each, the way typing would. Every
        /// intermediate filter is applied, including an invalid regex such as one ending in "(".
        /// </summary>
        private static void TypeFilter(SoldaNor.DockWindows.TreeView window, string text)
        {
            foreach (char c in text)
            {
                window.FilterText += c;
                Ui.Pump();
            }
        }

        /// <summary>
        /// Pumps until the condition holds or five seconds pass. It does not fail on a timeout, so
        /// the caller's assert decides.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
                Ui.Pump();
        }

        private static void Focus(SQLEditorView editor)
        {
            editor.Editor.Focus();
            Ui.Pump();
        }

        private static void TabMenu(SQLEditorView editor, string text)
        {
            editor.TabPageContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();
            Ui.Pump();
        }

        /// <summary>
        /// Follows MainMenu, then MMTools, then MMWindows, and returns the item stored under text.
        /// The casts throw if that menu shape changes.
        /// </summary>
        private static ToolStripMenuItem WindowItem(EditorHost host, string text)
        {
            ToolStrip menu = (ToolStrip)host.Editor.Controls.Find("MainMenu", true)[0];
            ToolStripDropDownItem tools = (ToolStripDropDownItem)menu.Items["MMTools"];
            return (ToolStripMenuItem)((ToolStripMenuItem)tools.DropDownItems["MMWindows"]).DropDownItems[text];
        }

        /// <summary>
        /// Each named query holds SELECT Name FROM Customers; the file also has an Orders table.
        /// </summary>
        private static string WithQueries(params string[] names)
        {
            string path = NewDatabaseFile(Customers, "CREATE TABLE Orders (ID INTEGER PRIMARY KEY, Total REAL)");
            using (Database db = new Database(path))
            {
                foreach (string name in names)
                    db.CreateQueryDef(name, "SELECT Name FROM Customers").Dispose();
            }
            return path;
        }

        /// <summary>
        /// Two New commands open Query1 and Query2, and the newer tab becomes the active window.
        /// </summary>
        [Fact]
        public void NewQueryOpensTabsNamedQueryN()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    host.Menu("New");
                    Assert.Equal(new[] { "Query1", "Query2" }, host.Editors.Select(e => e.Title));
                    Assert.Same(host.Editors[1], host.Editor.GetActiveWindow());
                });
            }
        }

        [Fact]
        public void FilterHidesQueriesKeepsLastGoodRegexAndClearRestoresDefaultFilter()
        {
            Ui.Run(() =>
            {
                // Saved before the host starts, so the windows pick up these filters when they
                // open. "(" is not a valid regex, yet the Tables list still shows every table.
                Settings.Default.DefaultQueryFilter = "^q";
                Settings.Default.DefaultTableFilter = "(";
                Settings.Default.Save();
            });
            using (EditorHost host = new EditorHost(WithQueries("qCustomers", "qOrders", "qCities", "Other")))
            {
                Ui.Run(() =>
                {
                    // The default "^q" filter hides Other.
                    Assert.Equal(new[] { "qCities", "qCustomers", "qOrders" }, Roots(host.Queries));
                    Assert.Equal(new[] { "Customers", "Orders" }, Roots(host.Tables));
                    // Typing "qc" keeps names that match regardless of case, qCities and
                    // qCustomers. Typing on to "qcu(" makes the regex invalid, so the last good
                    // filter, "qcu", stays in force and only qCustomers remains.
                    TypeFilter(host.Queries, "qc");
                    Assert.Equal(new[] { "qCities", "qCustomers" }, Roots(host.Queries));
                    TypeFilter(host.Queries, "u(");
                    Assert.Equal(new[] { "qCustomers" }, Roots(host.Queries));
                    ((ToolStrip)host.Queries.Controls.Find("QueryMenu", true)[0]).Items["QMClose"].PerformClick();
                    Ui.Pump();
                    // The clear button empties the filter text, and the default "^q" filter
                    // applies again, so Other stays hidden.
                    Assert.Equal("", host.Queries.FilterText);
                    Assert.Equal(new[] { "qCities", "qCustomers", "qOrders" }, Roots(host.Queries));
                });
            }
        }

        /// <summary>
        /// By default the table filter matches table names only, so "City" finds nothing. After
        /// "Table filter searches fields" is checked in the options dialog, the table that has a
        /// City column matches.
        /// </summary>
        [Fact]
        public void TableFilterMatchesColumnNamesOnlyWithTableSearchForFields()
        {
            using (EditorHost host = new EditorHost(WithQueries()))
            {
                Ui.Run(() =>
                {
                    TypeFilter(host.Tables, "City");
                    Assert.Empty(Roots(host.Tables));
                    host.Tables.FilterText = "";
                    Ui.Answer(f =>
                    {
                        Find<CheckBox>(f, "Table filter searches fields").Checked = true;
                        Ui.Press(DialogResult.OK)(f);
                    });
                    host.Menu("Editor Options...");
                    ToolStripItem clear = ((ToolStrip)host.Tables.Controls.Find("QueryMenu", true)[0]).Items["QMClose"];
                    // Bounds are taken before filtering. The asserts then require the clear button
                    // to stay in the toolbar's main area at the same place while the filter runs.
                    System.Drawing.Rectangle bounds = clear.Bounds;
                    TypeFilter(host.Tables, "City");
                    // Matching on fields may finish later, so the test waits for the single root
                    // before asserting.
                    WaitFor(() => Roots(host.Tables).Length == 1);
                    Assert.Equal(new[] { "Customers" }, Roots(host.Tables));
                    Assert.Equal(ToolStripItemPlacement.Main, clear.Placement);
                    Assert.Equal(bounds, clear.Bounds);
                    System.Drawing.Point p = clear.Owner.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                    // A real pointer click at the button's centre in screen coordinates, made
                    // through QueryTests.Xdo, must clear the filter.
                    QueryTests.Xdo(string.Format("mousemove {0} {1} click 1", p.X, p.Y));
                    Assert.Equal("", host.Tables.FilterText);
                    Assert.Equal(new[] { "Customers", "Orders" }, Roots(host.Tables));
                });
            }
        }

        /// <summary>
        /// Undoing the inserted comment line brings back the loaded text and clears Modified. A
        /// second Undo changes nothing, so the loaded text is not an undo step.
        /// </summary>
        [Fact]
        public void UndoAndRedoReachTheLastActiveEditorButNotTheLoadedText()
        {
            string path = WithQueries("qCustomers");
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    host.Presenter.OpenQuery("qCustomers");
                    Ui.Pump();
                    SQLEditorView editor = host.Editors.Single();
                    Focus(editor);
                    editor.Editor.InsertText("-- x\n");
                    host.Menu("Undo");
                    Assert.Equal("SELECT Name FROM Customers", editor.Editor.Text);
                    Assert.False(editor.Editor.Modified);
                    host.Menu("Undo");
                    Assert.Equal("SELECT Name FROM Customers", editor.Editor.Text);
                    // Focus moves to the Tables tree before Redo, so Redo must reach the editor
                    // that was last active, not the focused control.
                    host.Tables.Controls.Find("TreeList", true)[0].Focus();
                    Ui.Pump();
                    host.Menu("Redo");
                    Assert.Equal("-- x\nSELECT Name FROM Customers", editor.Editor.Text);
                    Assert.True(editor.Editor.Modified);
                });
            }
        }

        /// <summary>
        /// The query text uses CR LF line breaks. Each Comment, Uncomment and insert must be
        /// exactly one undo step. Undo walks back to the loaded, unmodified text, and Redo walks
        /// forward again.
        /// </summary>
        [Fact]
        public void UndoAndRedoAfterMultiLineEditsGiveBackEachStepsText()
        {
            string path = NewDatabaseFile(Customers);
            using (Database db = new Database(path))
                db.CreateQueryDef("qTwo", "SELECT ID,\r\nAmount\r\nFROM Orders\r\nWHERE Amount > 50").Dispose();
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    host.Presenter.OpenQuery("qTwo");
                    Ui.Pump();
                    SQLEditorView editor = host.Editors.Single();
                    Focus(editor);
                    System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string> { editor.Editor.Text };
                    // IndexOf gives 12. The 15 characters are "Amount\r\nFROM Or", which spans the
                    // line break, so Comment works on two lines.
                    editor.Editor.Select(steps[0].IndexOf("Amount"), 15);
                    host.Menu("Comment");
                    steps.Add(editor.Editor.Text);
                    host.Menu("Uncomment");
                    steps.Add(editor.Editor.Text);
                    editor.Editor.Select(0, 0);
                    editor.Editor.InsertText("x ");
                    steps.Add(editor.Editor.Text);
                    // steps[i] is the text after step i. Undo checks from the second-last entry
                    // back to steps[0]; Redo checks from steps[1] to the end.
                    for (int i = steps.Count - 2; i >= 0; i--)
                    {
                        host.Menu("Undo");
                        Assert.Equal(steps[i], editor.Editor.Text);
                    }
                    Assert.False(editor.Editor.Modified);
                    for (int i = 1; i < steps.Count; i++)
                    {
                        host.Menu("Redo");
                        Assert.Equal(steps[i], editor.Editor.Text);
                    }
                    Assert.True(editor.Editor.Modified);
                });
            }
        }

        [Fact]
        public void CommentTogglesOrAddsAndUncommentRemovesOnSelectedLines()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    Focus(editor);
                    editor.Editor.Text = "a\n--b\nc";
                    // Six characters run from the start to just after "--b\n", so the selection
                    // ends at the start of c, which is left out. With toggling on, the result is
                    // "--a\nb\nc".
                    editor.Editor.Select(0, 6);
                    host.Menu("Comment");
                    Assert.Equal("--a\nb\nc", editor.Editor.Text);
                    Settings.Default.CtrlQTogglesComments = false;
                    // With toggling off, every selected line gets another "--", and Uncomment then
                    // removes one "--" from each line.
                    editor.Editor.SelectAll();
                    host.Menu("Comment");
                    Assert.Equal("----a\n--b\n--c", editor.Editor.Text);
                    host.Menu("Uncomment");
                    Assert.Equal("--a\nb\nc", editor.Editor.Text);
                    // Position 4 is on line b. With no selection, only the caret's line is
                    // commented.
                    editor.Editor.Select(4, 0);
                    host.Menu("Comment");
                    Assert.Equal("--a\n--b\nc", editor.Editor.Text);
                });
            }
        }

        [Fact]
        public void FindAndReplaceDialogWorksOnTheActiveEditor()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    Focus(editor);
                    editor.Editor.Text = "SELECT Name FROM Customers WHERE Name = 'Ann'";
                    editor.Editor.Select(0, 0);
                    host.Menu("Find");
                    FindReplaceDialog dialog = editor.Editor.FindReplace.Window;
                    Assert.True(dialog.Visible);
                    Assert.Equal("Find", dialog.Text);
                    // The match ignores case. "name" is found at 7, after "SELECT ", and the next
                    // Find Next moves on to 33, after "WHERE ".
                    dialog.FindText = "name";
                    Find<Button>(dialog, "Find Next").PerformClick();
                    Assert.Equal(7, editor.Editor.SelectionStart);
                    Find<Button>(dialog, "Find Next").PerformClick();
                    Assert.Equal(33, editor.Editor.SelectionStart);
                    // Find/Replace reuses the same dialog and only changes its title. The second
                    // TextBox holds the replacement text.
                    host.Menu("Find/Replace");
                    Assert.Equal("Replace", dialog.Text);
                    Ui.AllControls(dialog).OfType<TextBox>().ElementAt(1).Text = "City";
                    Find<Button>(dialog, "Replace All").PerformClick();
                    Assert.Equal("SELECT City FROM Customers WHERE City = 'Ann'", editor.Editor.Text);
                    Find<Button>(dialog, "Close").PerformClick();
                    Assert.False(dialog.Visible);
                });
            }
        }

        /// <summary>
        /// Each click flips the saved LineWrappingMode between None and Word, and the open editor's
        /// WordWrap follows. LineWrapping.Mode turns WordWrap on for any mode other than None.
        /// </summary>
        [Fact]
        public void WordWrapMenuTogglesTheSettingAndOpenEditorsFollow()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    Assert.False(editor.Editor.WordWrap);
                    host.Menu("Word Wrap");
                    Assert.Equal(LineWrappingMode.Word, Settings.Default.LineWrappingMode);
                    Assert.True(editor.Editor.WordWrap);
                    host.Menu("Word Wrap");
                    Assert.Equal(LineWrappingMode.None, Settings.Default.LineWrappingMode);
                    Assert.False(editor.Editor.WordWrap);
                });
            }
        }

        [Fact]
        public void DroppedNamesAreInsertedAtTheCaretAndQuotedForPassThroughQueries()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    MethodInfo onDragDrop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
                    // OnDragDrop is protected, so reflection delivers a drop whose data is the
                    // given string.
                    Action<string> drop = names => onDragDrop.Invoke(editor.Editor, new object[] { new DragEventArgs(new DataObject(names), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                    editor.Editor.Text = "SELECT  FROM T";
                    editor.Editor.Select(7, 0);
                    drop("[A], [B]");
                    Assert.Equal("SELECT [A], [B] FROM T", editor.Editor.Text);
                    // Putting an ODBC connect string in the Properties dialog makes this a
                    // pass-through query. Dropped bracketed names then arrive double-quoted, so
                    // "[C]" becomes "\"C\"", inserted at the caret with no added space.
                    Ui.Answer(f =>
                    {
                        Ui.AllControls(f).OfType<TextBox>().ElementAt(1).Text = "ODBC;DSN=x";
                        Ui.Press(DialogResult.OK)(f);
                    });
                    TabMenu(editor, "Properties...");
                    editor.Editor.Select(0, 0);
                    drop("[C]");
                    Assert.Equal("\"C\"SELECT [A], [B] FROM T", editor.Editor.Text);
                });
            }
        }

        [Fact]
        public void CtrlTabMovesBetweenOpenTabs()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    host.Menu("New");
                    SQLEditorView[] editors = host.Editors;
                    editors[0].Activate();
                    Focus(editors[0]);
                    // ProcessCmdKey is protected on the Editor2 form and is invoked through
                    // reflection. Each key must be handled, returning true. Ctrl+Tab moves to the
                    // next tab and Ctrl+Shift+Tab back to the previous one.
                    MethodInfo processCmdKey = typeof(Editor2).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance);
                    Message msg = Message.Create(editors[0].Editor.Handle, 0x100, (IntPtr)Keys.Tab, IntPtr.Zero);
                    Assert.True((bool)processCmdKey.Invoke(host.Editor, new object[] { msg, Keys.Tab | Keys.Control }));
                    Ui.Pump();
                    Assert.Same(editors[1], host.Editor.GetActiveWindow());
                    Assert.True((bool)processCmdKey.Invoke(host.Editor, new object[] { msg, Keys.Tab | Keys.Control | Keys.Shift }));
                    Ui.Pump();
                    Assert.Same(editors[0], host.Editor.GetActiveWindow());
                });
            }
        }

        [Fact]
        public void TabMenuCloseAsksToSaveModifiedEditors()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    host.Menu("New");
                    host.Menu("New");
                    SQLEditorView[] editors = host.Editors;
                    // Only Query1 is modified. Close All But This on Query3 asks about Query1
                    // alone. Cancel keeps Query1 open, while the unmodified Query2 is closed
                    // anyway.
                    editors[0].Editor.Text = "SELECT 1";
                    DialogAnswer ask = Ui.Answer(Ui.Press(DialogResult.Cancel));
                    TabMenu(editors[2], "Close All But This");
                    Assert.Equal(Resources.SaveChangesTitle, ask.Title);
                    Assert.Contains("'Query1'", ask.Text);
                    Assert.Equal(new[] { "Query1", "Query3" }, host.Editors.Select(e => e.Title));
                    // Answering No discards Query1's changes and closes it. Query3 is then the
                    // only tab, and OpenTabNames agrees.
                    Ui.Answer(Ui.Press(DialogResult.No));
                    TabMenu(editors[0], "Close");
                    Assert.Equal(new[] { "Query3" }, host.Editors.Select(e => e.Title));
                    Assert.Equal(new[] { "Query3" }, host.Editor.OpenTabNames);
                });
            }
        }

        [Fact]
        public void StatusWindowShowsTimedMessagesCopiesSelectionAndClears()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("Open");
                    // Open with no query selected writes one line: a clock time, then anything up
                    // to two spaces, then the message, then a line break.
                    Assert.Matches(@"^\d{1,2}:\d\d:\d\d[^\n]*  " + Regex.Escape(Resources.PleaseSelectQueryToOpen) + "\n$", host.StatusText);
                    RichTextBox text = Ui.AllControls(host.Window<StatusWindow>()).OfType<RichTextBox>().Single();
                    ToolStripItemCollection menu = text.ContextMenuStrip.Items;
                    Clipboard.SetText("old");
                    // Copy with an empty selection must leave the clipboard as it was.
                    text.Select(0, 0);
                    menu["Copy"].PerformClick();
                    Assert.Equal("old", Clipboard.GetText());
                    text.Select(host.StatusText.IndexOf("Please"), 6);
                    menu["Copy"].PerformClick();
                    Assert.Equal("Please", Clipboard.GetText());
                    menu["Clear"].PerformClick();
                    Assert.Equal("", host.StatusText);
                });
            }
        }

        [Fact]
        public void SaveErrorsGoToAMessageBoxOrBringTheStatusWindowForwardBySetting()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    Control status = host.Window<StatusWindow>();
                    Assert.False(status.Visible);
                    Settings.Default.ShowResultsInGrid = true;
                    host.Menu("Save");
                    Assert.Contains(Resources.BlankQueryError, host.StatusText);
                    Assert.True(status.Visible);
                    Settings.Default.ShowSaveErrorsInMessageBox = true;
                    Ui.AllControls(status).OfType<RichTextBox>().Single().ContextMenuStrip.Items["Clear"].PerformClick();
                    DialogAnswer box = Ui.Answer(Ui.Press(DialogResult.OK));
                    host.Menu("Save");
                    Assert.Equal(Resources.SaveError, box.Title);
                    Assert.Contains(Resources.BlankQueryError, box.Text);
                    Assert.Equal("", host.StatusText);
                });
            }
        }

        /// <summary>
        /// OK writes the settings so that Reload still reads them, and it updates the open editor.
        /// Turning off double-click opening makes Run the first item of the query tree's context
        /// menu. Cancel keeps the saved value, and the dialog opens again showing it.
        /// </summary>
        [Fact]
        public void OptionsOkSavesSettingsAndCancelKeepsThem()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    SQLEditorView editor = host.Editors.Single();
                    Ui.Answer(f =>
                    {
                        Ui.AllControls(f).OfType<NumericUpDown>().First().Value = 8;
                        Find<CheckBox>(f, "Double-click opens queries").Checked = false;
                        Ui.Press(DialogResult.OK)(f);
                    });
                    host.Menu("Editor Options...");
                    Assert.Equal(8, Settings.Default.TabWidth);
                    Assert.Equal(8, editor.Editor.TabWidth);
                    Settings.Default.Reload();
                    Assert.Equal(8, Settings.Default.TabWidth);
                    Assert.False(Settings.Default.DoubleClickQueriesToOpen);
                    ContextMenuStrip queryMenu = host.Queries.Controls.Find("TreeList", true)[0].ContextMenuStrip;
                    Assert.Equal("Run", queryMenu.Items[0].Text);

                    Ui.Answer(f =>
                    {
                        Ui.AllControls(f).OfType<NumericUpDown>().First().Value = 2;
                        Ui.Press(DialogResult.Cancel)(f);
                    });
                    host.Menu("Editor Options...");
                    Assert.Equal(8, Settings.Default.TabWidth);
                    decimal shown = 0;
                    Ui.Answer(f =>
                    {
                        shown = Ui.AllControls(f).OfType<NumericUpDown>().First().Value;
                        Ui.Press(DialogResult.Cancel)(f);
                    });
                    host.Menu("Editor Options...");
                    Assert.Equal(8, shown);
                });
            }
        }

        /// <summary>
        /// The check depends on appcast.xml next to the program assembly. While the file is there,
        /// the check reports the latest version, keeps the button disabled during the check and
        /// enables it afterwards. With the file moved away, it reports that the server could not be
        /// reached.
        /// </summary>
        [Fact]
        public void CheckNowReportsTheLatestVersionOrAnUnreachableServer()
        {
            string appcast = Path.Combine(Path.GetDirectoryName(typeof(Editor2).Assembly.Location), "appcast.xml");
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    DialogAnswer latest = null;
                    bool enabledDuringCheck = true;
                    Ui.Answer(f =>
                    {
                        Button checkNow = Find<Button>(f, "Check for updates now");
                        latest = Ui.Answer(n =>
                        {
                            enabledDuringCheck = checkNow.Enabled;
                            Ui.Press(DialogResult.OK)(n);
                        });
                        checkNow.PerformClick();
                        Assert.True(checkNow.Enabled);
                        Ui.Press(DialogResult.Cancel)(f);
                    });
                    host.Menu("Editor Options...");
                    Assert.Equal(Resources.RunningLatestVersionTitle, latest.Title);
                    Assert.Contains(Resources.RunningLatestVersion, latest.Text);
                    Assert.False(enabledDuringCheck);
                });
                // Moved outside Ui.Run and put back in finally, so later tests find the file even
                // if an assert fails.
                File.Move(appcast, appcast + ".away");
                try
                {
                    Ui.Run(() =>
                    {
                        DialogAnswer unreachable = null;
                        Ui.Answer(f =>
                        {
                            unreachable = Ui.Answer(Ui.Press(DialogResult.OK));
                            Find<Button>(f, "Check for updates now").PerformClick();
                            Ui.Press(DialogResult.Cancel)(f);
                        });
                        host.Menu("Editor Options...");
                        Assert.Equal(Resources.CouldntContactServerTitle, unreachable.Title);
                        Assert.Contains(string.Format(Resources.CouldntContactServer, Resources.ContactEmail), unreachable.Text);
                    });
                }
                finally
                {
                    File.Move(appcast + ".away", appcast);
                }
            }
        }

        [Fact]
        public void HelpShowsAboutDialogWithTitleAndVersion()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    // The answer is registered before Help, because the About box is modal.
                    DialogAnswer about = Ui.Answer(Ui.Press(DialogResult.OK));
                    host.Menu("Help");
                    Assert.Equal("About " + Resources.ApplicationTitle, about.Title);
                    Assert.Contains("Version " + typeof(Editor2).Assembly.GetName().Version, about.Text);
                });
            }
        }

        [Fact]
        public void WindowMenuShowsAndHidesSystemWindowsAndClosingOnlyHides()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    // All four system windows start checked in the Window menu. Clicking Tables
                    // hides it and clicking again shows it. Closing the Status window through its
                    // dock handler only hides it, and its item is unchecked.
                    foreach (string name in new[] { "Queries", "Tables", "Status", "Results" })
                        Assert.True(WindowItem(host, name).Checked, name);
                    WindowItem(host, "Tables").PerformClick();
                    Assert.False(WindowItem(host, "Tables").Checked);
                    Assert.True(host.Tables.IsHidden);
                    WindowItem(host, "Tables").PerformClick();
                    Assert.True(WindowItem(host, "Tables").Checked);
                    Assert.False(host.Tables.IsHidden);
                    StatusWindow status = host.Window<StatusWindow>();
                    status.Activate();
                    Ui.Pump();
                    status.DockHandler.Close();
                    Ui.Pump();
                    Assert.False(status.IsDisposed);
                    Assert.True(status.IsHidden);
                    Assert.False(WindowItem(host, "Status").Checked);
                });
            }
        }

        [Fact]
        public void DockLayoutIsSavedOnCloseAndRestoredByTheNextEditor()
        {
            // Closing the host saves the dock layout into DockContentXML. The next EditorHost on
            // the same file restores it: Status stays hidden, Tables is docked right and Queries
            // left.
            string path = NewDatabaseFile(Customers);
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    WindowItem(host, "Status").PerformClick();
                    host.Tables.DockState = DockState.DockRight;
                    // A New tab is open when the host closes, yet no SQLEditorView may appear in
                    // the saved layout.
                    host.Menu("New");
                });
            }
            Ui.Run(() =>
            {
                // Reload reads what was written at close, not the values held in memory.
                Settings.Default.Reload();
                Assert.Contains("SoldaNor.DockWindows.StatusWindow", Settings.Default.DockContentXML);
                Assert.DoesNotContain("SQLEditorView", Settings.Default.DockContentXML);
            });
            using (EditorHost host = new EditorHost(path))
            {
                Ui.Run(() =>
                {
                    Assert.True(host.Window<StatusWindow>().IsHidden);
                    Assert.False(WindowItem(host, "Status").Checked);
                    Assert.Equal(DockState.DockRight, host.Tables.DockState);
                    Assert.Equal(DockState.DockLeft, host.Queries.DockState);
                });
            }
        }
    }
}
