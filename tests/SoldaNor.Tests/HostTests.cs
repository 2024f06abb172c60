/*
 * Tests the editor's host-facing behaviour: licence activation and installation, licence and
 * blacklist checks, guards on closing, error reporting, resizing, cleanup, events raised toward
 * the host, and the Access ribbon add-in. Most tests build a database file with NewDatabaseFile,
 * wrap it in an EditorHost and run their body inside Ui.Run. Modal dialogs are handled by
 * registering a handler with Ui.Answer before the action that opens them. The licence tests share
 * LicenceFile and AnswerLicenceDialogs, and read the stored licence back through
 * HelperMethods.GetRegistryValue to compare it with the Licence text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Aga.Controls.Tree;
using NetOffice.DAOApi;
using NetOffice.OfficeApi;
using NetOffice.Tools;
using Rhino.Licensing;
using SoldaNor.Forms;
using SoldaNor.Licensing;
using SoldaNor.Properties;
using Xunit;

namespace SoldaNor.Tests
{
    public class HostTests : TestBase
    {
        /// <summary>
        /// The install tests compare this exact text with the stored registry value, so any change
        /// here changes what they expect to find there.
        /// </summary>
        private const string Licence = "<license id=\"3f2504e0-4f89-11d3-9a0c-0305e82c3301\" expiration=\"2099-01-01T00:00:00\" type=\"Standard\" Product=\"SoldaNor 1.0\"><name>Ann</name></license>";

        private static string LicenceFile()
        {
            // A fresh name under TempRoot for each call means no test reads a file that another
            // test wrote.
            string path = Path.Combine(TempRoot, Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, Licence);
            return path;
        }

        /// <summary>
        /// Answers the licence file dialog as a user does (types the path into its file name box,
        /// presses Open), then the message box that follows (presses OK). Returns that message box.
        /// </summary>
        private static DialogAnswer AnswerLicenceDialogs(string path)
        {
            // The handlers below only run when the caller later opens the dialog, so Title stays
            // unset until then. Callers must make their click after this method returns.
            DialogAnswer message = new DialogAnswer();
            // This handler is queued now and runs when the file dialog opens during the caller's
            // click.
            Ui.Answer(dialog =>
            {
                // Only the editable file name box qualifies: the exact ComboBox type, which
                // excludes subclasses, with DropDown style. Single throws if the dialog has none
                // or several, so a layout change fails the test instead of typing into the wrong
                // box.
                Ui.AllControls(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // Registering this inside the file dialog handler makes it catch the message box
                // shown after Open, not the file dialog itself.
                Ui.Answer(box =>
                {
                    message.Title = box.Text;
                    PressOk(box);
                });
                ((Button)dialog.AcceptButton).PerformClick();
            });
            return message;
        }

        private static void PressOk(Form messageBox)
        {
            ((Button)messageBox.AcceptButton).PerformClick();
        }

        /// <summary>
        /// Find with true searches every nested control, so this holds only when the activation
        /// panel is present and neither the main menu nor the dock panel exists anywhere under the
        /// editor.
        /// </summary>
        private static bool ShowsActivationPanel(Editor2 editor)
        {
            return Ui.AllControls(editor).OfType<ActivationPanel>().Any()
                && editor.Controls.Find("MainMenu", true).Length == 0
                && editor.Controls.Find("MainDockPanel", true).Length == 0;
        }

        /// <summary>
        /// Closing the Database before EditorHost opens the file leaves only the stored qCities
        /// definition behind. The QueryDef object is disposed at once because only the saved query
        /// is needed.
        /// </summary>
        private static EditorHost HostWithCitiesQuery()
        {
            string path = NewDatabaseFile(Customers);
            using (Database db = new Database(path))
                db.CreateQueryDef("qCities", "SELECT City FROM Customers").Dispose();
            return new EditorHost(path);
        }

        /// <summary>
        /// The index [0] throws if no control named TreeList exists at any depth.
        /// </summary>
        private static TreeViewAdv TreeList(SoldaNor.DockWindows.TreeView window)
        {
            return (TreeViewAdv)window.Controls.Find("TreeList", true)[0];
        }

        /// <summary>
        /// Deriving from Control gives access to the protected InvokeOnClick, which raises the
        /// target's Click event without real mouse input.
        /// </summary>
        private sealed class Mouse : Control
        {
            public void ClickOn(Control control)
            {
                InvokeOnClick(control, EventArgs.Empty);
            }
        }

        [Fact]
        public void StartShowsTheActivationPanelWhoseButtonInstallsTheLicenceFile()
        {
            string file = LicenceFile();
            Ui.Run(() =>
            {
                using (Form form = new Form())
                {
                    Editor2 editor = new Editor2 { Dock = DockStyle.Fill };
                    form.Controls.Add(editor);
                    form.Show();
                    Assert.True(ShowsActivationPanel(editor));
                    // The count shows whether LicenseInstalled fired, and how many times, across
                    // the cancelled attempt and the answered one.
                    int installed = 0;
                    editor.LicenseInstalled += () => installed++;
                    // The activation panel is expected to hold the editor's only button.
                    Button install = Ui.AllControls(editor).OfType<Button>().Single();

                    // A cancelled file dialog must store nothing and raise no event. An empty
                    // string is what the lookup returns here before any install.
                    Ui.Answer(dialog => ((Button)dialog.CancelButton).PerformClick());
                    install.PerformClick();
                    Assert.Equal(0, installed);
                    Assert.Equal("", HelperMethods.GetRegistryValue("SoldaNor"));

                    // The dialog answers are queued before the click that opens the dialogs.
                    DialogAnswer message = AnswerLicenceDialogs(file);
                    install.PerformClick();

                    Assert.Equal(LicenseResources.LicenseWasInstalledTitle, message.Title);
                    Assert.Equal(Licence, HelperMethods.GetRegistryValue("SoldaNor"));
                    Assert.Equal(1, installed);
                    // A new editor still shows the activation panel after the licence is stored,
                    // which agrees with LicenceIsRefusedWithTheShippedKey.
                    using (Editor2 next = new Editor2())
                        Assert.True(ShowsActivationPanel(next));
                }
            });
        }

        [Fact]
        public void InstallPurchasedLicenseMenuStoresTheLicenceFile()
        {
            string file = LicenceFile();
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    int installed = 0;
                    host.Editor.LicenseInstalled += () => installed++;
                    // The menu path is checked the same way as the panel button: a cancel first,
                    // then a real install.
                    Ui.Answer(dialog => ((Button)dialog.CancelButton).PerformClick());
                    host.Menu("Install Purchased License");
                    Assert.Equal(0, installed);
                    DialogAnswer message = AnswerLicenceDialogs(file);
                    host.Menu("Install Purchased License");

                    Assert.Equal(LicenseResources.LicenseWasInstalledTitle, message.Title);
                    Assert.Equal(Licence, HelperMethods.GetRegistryValue("SoldaNor"));
                    Assert.Equal(1, installed);
                });
            }
        }

        [Fact]
        public void LicenceIsRefusedWithTheShippedKey()
        {
            Ui.Run(() =>
            {
                // The check throws both before and after the licence text is written to the
                // registry value, so this licence does not pass with the key the product ships
                // with.
                Assert.Throws<LicenseNotFoundException>(() => LicenseHelper.CheckForLicense());
                HelperMethods.SetRegistryValue("SoldaNor", Licence);
                Assert.Throws<LicenseNotFoundException>(() => LicenseHelper.CheckForLicense());
            });
        }

        [Fact]
        public void BlacklistRefusesOnlyTheWholeBlacklistedId()
        {
            // Guid.Empty is refused. An id that differs from it only in its last digit passes, as
            // does the licence's own id. So the comparison uses the whole id and not a prefix.
            Assert.Throws<LicenseNotFoundException>(() => LicenseHelper.CheckBlacklist(Guid.Empty));
            LicenseHelper.CheckBlacklist(new Guid("00000000-0000-0000-0000-000000000001"));
            LicenseHelper.CheckBlacklist(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"));
        }

        [Fact]
        public void OkayToCloseOnlyWhileNoEditorHoldsUnsavedChanges()
        {
            using (EditorHost host = HostWithCitiesQuery())
            {
                Ui.Run(() =>
                {
                    // Opening a query alone must not block closing. Only an edit that is not yet
                    // saved does.
                    Assert.True(host.Editor.OkayToClose());
                    host.Presenter.OpenQuery("qCities");
                    Ui.Pump();
                    Assert.True(host.Editor.OkayToClose());

                    SoldaNor.DerivedControls.SQLEditorControl editor = host.Editors[0].Editor;
                    editor.Focus();
                    // Moving the caret to the end appends the clause to the SQL instead of
                    // inserting it in the middle.
                    editor.CurrentPos = editor.TextLength;
                    editor.InsertText(" ORDER BY City");
                    // Pumping messages lets the text-change notifications mark the editor as
                    // modified before the check.
                    Ui.Pump();
                    Assert.False(host.Editor.OkayToClose());

                    // Saving clears the modified state, so closing is allowed again.
                    host.Menu("Save");
                    Assert.True(host.Editor.OkayToClose());
                });
            }
        }

        [Fact]
        public void ReportErrorDuringARunShowsTheErrorInTheStatusWindow()
        {
            using (EditorHost host = HostWithCitiesQuery())
            {
                Ui.Run(() =>
                {
                    // ReportError outside a run must not reach the status window, as the
                    // DoesNotContain check below confirms.
                    host.Editor.ReportError("Not during a run.");
                    string ran = null;
                    // The handler reports an error while the run is in progress, so the error
                    // arrives mid-run.
                    host.Editor.RunButtonClicked += (name, sql, modified) =>
                    {
                        ran = name;
                        host.Editor.ReportError("Syntax error in FROM clause.");
                    };
                    host.Presenter.RunQueries(new[] { "qCities" });

                    Assert.Equal("qCities", ran);
                    RichTextBox status = Ui.AllControls(host.Window<SoldaNor.DockWindows.StatusWindow>()).OfType<RichTextBox>().Single();
                    Assert.DoesNotContain("Not during a run.", status.Text);
                    // The success message is absent, so an error during the run replaces it.
                    Assert.DoesNotContain(Resources.QueryRun, status.Text);
                    // Selecting the first six characters of the message exposes its colour through
                    // SelectionColor.
                    status.Select(status.Text.IndexOf("Syntax error in FROM clause."), 6);
                    Assert.Equal(Color.Red, status.SelectionColor);
                });
            }
        }

        [Fact]
        public void ResizeControlSizesTheMainPanelFromTwipsUpToTheCap()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    Control panel = host.Editor.Controls.Find("MainPanel", true)[0];
                    SizeF dpi;
                    using (Graphics g = host.Editor.CreateGraphics())
                        dpi = new SizeF(g.DpiX, g.DpiY);
                    // There are 1440 twips per inch, so 7200 by 4320 twips is 5 by 3 inches. At 96
                    // dpi that becomes a panel of 480 by 288 pixels, truncated by the int cast.
                    host.Editor.ResizeControl(1440 * 5, 1440 * 3);
                    Assert.Equal(new Size((int)(5 * dpi.Width), (int)(3 * dpi.Height)), panel.Size);
                    // 40000 twips is about 27.8 inches, which exceeds the cap, so each side is
                    // held at 22 inches, or 2112 pixels at 96 dpi.
                    host.Editor.ResizeControl(40000, 40000);
                    Assert.Equal(new Size((int)(22 * dpi.Width), (int)(22 * dpi.Height)), panel.Size);
                });
            }
        }

        [Fact]
        public void CleanupAddInSavesTheSettingsAndReleasesTheEditorOnce()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    Control status = host.Window<SoldaNor.DockWindows.StatusWindow>();
                    Settings.Default.TabWidth = 7;
                    host.Editor.Activate();
                    host.Editor.CleanupAddIn();
                    // Reload discards values held only in memory and re-reads the stored ones, so
                    // a TabWidth of 7 here proves CleanupAddIn saved the settings.
                    Settings.Default.Reload();
                    Assert.Equal(7, Settings.Default.TabWidth);
                    Assert.True(status.IsDisposed);
                    // A second release after CleanupAddIn must not throw.
                    host.Editor.Dispose();
                });
            }
        }

        [Fact]
        public void ClickAltF11AndOpenTableReachTheHost()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    int clicks = 0, key = 0;
                    List<string> opened = new List<string>();
                    host.Editor.Click += () => clicks++;
                    host.Editor.SpecialKeyPressed += k => key = k;
                    host.Editor.OpenTable += opened.Add;

                    // A click raised through the Mouse helper must reach the host's Click handler
                    // exactly once.
                    new Mouse().ClickOn(host.Editor);
                    TreeViewAdv tables = TreeList(host.Tables);
                    tables.Focus();
                    tables.SelectedNode = tables.AllNodes.Single(n => n.ToString() == "Customers");
                    Ui.Pump();
                    // OnKeyDown is protected, so reflection delivers Alt+F11 to the focused tree.
                    // The host receives F11 without the Alt modifier, as the assertion on key
                    // shows.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tables, new object[] { new KeyEventArgs(Keys.Alt | Keys.F11) });
                    tables.ContextMenuStrip.Items["Open"].PerformClick();
                    // The cast shows that TreeViewAdv derives from the WinForms TreeView. The
                    // first root node is taken to be the Customers table.
                    TreeNode customers = ((System.Windows.Forms.TreeView)tables).Nodes[0];
                    customers.Expand();
                    Ui.Pump();
                    // OnNodeMouseDoubleClick is protected. Each call passes a left button, a click
                    // count of 2 and position 0,0, first on a child node and then on the table
                    // node.
                    MethodInfo doubleClick = typeof(System.Windows.Forms.TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    doubleClick.Invoke(tables, new object[] { new TreeNodeMouseClickEventArgs(customers.Nodes[0], MouseButtons.Left, 2, 0, 0) });
                    doubleClick.Invoke(tables, new object[] { new TreeNodeMouseClickEventArgs(customers, MouseButtons.Left, 2, 0, 0) });

                    Assert.Equal(1, clicks);
                    Assert.Equal((int)Keys.F11, key);
                    // The context menu and the two double-clicks are three attempts, yet exactly
                    // two Customers entries are recorded.
                    Assert.Equal(new[] { "Customers", "Customers" }, opened);
                });
            }
        }

        /// <summary>
        /// This stub supplies the button Id that the add-in's ribbon callback receives.
        /// </summary>
        private sealed class RibbonControl : IRibbonControl
        {
            public string Id { get { return "AccessSQLEditor_button"; } }
        }

        [Fact]
        public void AccessHostShowsTheRibbonTabWhoseButtonOpensTheEditorForm()
        {
            // The ribbon XML for the Access host must name these callbacks, since the host calls
            // the add-in by those names.
            XElement ui = XElement.Parse(new ComButtonAddin().GetCustomUI("Microsoft.Access.Database"));
            XNamespace ns = ui.Name.Namespace;
            XElement tab = ui.Descendants(ns + "tab").Single();
            Assert.Equal("OnRibbonLoad", (string)ui.Attribute("onLoad"));
            Assert.Equal("AccessSQLEditor_tab", (string)tab.Attribute("id"));
            Assert.Equal("SoldaNorTabVisible", (string)tab.Attribute("getVisible"));
            Assert.Equal("ASEButtonClicked", (string)tab.Descendants(ns + "button").Single().Attribute("onAction"));

            string path = NewDatabaseFile(Customers);
            Ui.Run(() =>
            {
                // AccessHost is loaded by name, and passing true makes a missing assembly throw
                // instead of returning null.
                Type hostForm = Type.GetType("AccessHost.HostForm, AccessHost", true);
                using (Form host = (Form)Activator.CreateInstance(hostForm, path))
                {
                    host.Show();
                    TabControl ribbon = Ui.AllControls(host).OfType<TabControl>().Single();
                    Assert.Equal("AccessSQLEditor_tab", ribbon.TabPages.Cast<TabPage>().Single().Name);
                    Ui.AllControls(ribbon).OfType<Button>().Single().PerformClick();
                    // The editor form opened by the ribbon button is owned by the host and still
                    // shows the activation panel.
                    Assert.True(ShowsActivationPanel(Ui.AllControls(host.OwnedForms.Single()).OfType<Editor2>().Single()));

                    // The private _Addin field is read by reflection so the test can toggle
                    // TabVisible. Hiding the tab removes its page, and showing it again reselects
                    // the page.
                    ComButtonAddin addin = (ComButtonAddin)hostForm.GetField("_Addin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
                    addin.TabVisible = false;
                    Assert.False(addin.SoldaNorTabVisible(null));
                    Assert.Empty(ribbon.TabPages);
                    addin.TabVisible = true;
                    Assert.Equal("AccessSQLEditor_tab", ribbon.SelectedTab.Name);
                    host.Close();
                }
            });
        }

        [Fact]
        public void AccessHostAsksBeforeClosingTheEditorFormWithUnsavedChanges()
        {
            string path = NewDatabaseFile(Customers);
            using (Database db = new Database(path))
                db.CreateQueryDef("qCities", "SELECT City FROM Customers").Dispose();
            Ui.Run(() =>
            {
                using (Form host = (Form)Activator.CreateInstance(Type.GetType("AccessHost.HostForm, AccessHost", true), path))
                {
                    host.Show();
                    Ui.AllControls(host).OfType<Button>().Single().PerformClick();
                    Form form = host.OwnedForms.Single();
                    Editor2 editor = Ui.AllControls(form).OfType<Editor2>().Single();
                    // The licence check is passed and the add-in initialised before opening the
                    // query, because the editor shows only the activation panel otherwise.
                    EditorHost.PassLicenceCheck(editor);
                    editor.InitializeAddIn(new Database(path));
                    ((SoldaNor.Presenters.Editor2Presenter)typeof(Editor2).GetField("_Presenter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor)).OpenQuery("qCities");
                    Ui.Pump();
                    SoldaNor.DerivedControls.SQLEditorControl sql = Ui.AllControls(editor).OfType<SoldaNor.DerivedControls.SQLEditorControl>().Single();
                    sql.Focus();
                    sql.InsertText("x");
                    // Answering No keeps the form open, as the IsDisposed check below confirms.
                    DialogAnswer asked = Ui.Answer(box => Ui.AllControls(box).OfType<Button>().Single(b => b.Text == "No").PerformClick());
                    form.Close();
                    Assert.Equal(Resources.ApplicationTitle, asked.Title);
                    Assert.False(form.IsDisposed);
                    // Answering Yes lets the form close. The stored SQL for qCities still matches
                    // its original text afterwards.
                    Ui.Answer(box => Ui.AllControls(box).OfType<Button>().Single(b => b.Text == "Yes").PerformClick());
                    form.Close();
                    Assert.True(form.IsDisposed);
                    using (Database db = new Database(path))
                        Assert.Equal("SELECT City FROM Customers", db.QueryDefs["qCities"].SQL);
                    host.Close();
                }
            });
        }

        [Fact]
        public void ButtonWithoutTheOpenProcedureIsReportedInAMessageBox()
        {
            ComButtonAddin addin = new ComButtonAddin();
            COMAddIn addInInst = new COMAddIn();
            Array custom = new object[0];
            // OnConnection must hand the add-in itself back through the COM add-in's Object
            // property.
            addin.OnConnection(new NetOffice.AccessApi.Application(new Database(NewDatabaseFile(Customers))), ext_ConnectMode.ext_cm_Startup, addInInst, ref custom);
            Assert.Same(addin, addInInst.Object);
            string title = null, text = null;
            Ui.Run(() =>
            {
                Ui.Answer(box =>
                {
                    title = box.Text;
                    // The message body is read from the message box's private msgbox_text field.
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    PressOk(box);
                });
                addin.ASEButtonClicked(new RibbonControl());
            });
            Assert.Equal(string.Format(Resources.GenericError, Resources.CouldntOpenAddinTitle), title);
            // Only the text before the first placeholder is compared, because the rest is filled
            // in when the message is shown.
            Assert.StartsWith(Resources.CouldntOpenAddin.Split('{')[0], text);
        }
    }
}
