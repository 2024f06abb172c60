using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NetOffice.DAOApi;
using SoldaNor.DockWindows;
using SoldaNor.Interfaces;
using SoldaNor.Presenters;
using SoldaNor.Properties;

namespace SoldaNor.Tests
{
    /// <summary>
    /// Base of every test. The test process runs with its own HOME (test.runsettings), where Mono
    /// keeps the registry and the user settings; each test starts with the default settings and
    /// no licence stored.
    /// </summary>
    public abstract class TestBase
    {
        protected static readonly string TempRoot = Path.Combine(Path.GetTempPath(), "soldanor-tests-" + Guid.NewGuid().ToString("N"));

        static TestBase()
        {
            Directory.CreateDirectory(TempRoot);
        }

        protected TestBase()
        {
            string settingsFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local", "share");
            if (Directory.Exists(settingsFolder))
                Directory.Delete(settingsFolder, true);
            Ui.Run(() =>
            {
                Settings.Default.Reload();
                HelperMethods.SetRegistryValue("SoldaNor", "");
            });
        }

        /// <summary>
        /// A new SQLite database file holding the given tables and rows.
        /// </summary>
        protected static string NewDatabaseFile(params string[] sql)
        {
            string path = Path.Combine(TempRoot, Guid.NewGuid().ToString("N") + ".db");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                foreach (string statement in sql)
                {
                    using (SqliteCommand command = new SqliteCommand(statement, connection))
                        command.ExecuteNonQuery();
                }
            }
            return path;
        }

        protected const string Customers = "CREATE TABLE Customers (ID INTEGER PRIMARY KEY, Name TEXT, City TEXT)";
        protected const string CustomerRows = "INSERT INTO Customers (Name, City) VALUES ('Ann', 'Oslo'), ('Bob', 'Bergen')";
    }

    /// <summary>
    /// Runs test code on one thread that owns every window, as a WinForms program does.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in _Queue.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _Queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Lets the window system deliver the pending messages.
        /// </summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers the next modal dialog the way a user does: once it shows, act runs on it
        /// (fills fields, presses a button). Returns what was seen of the dialog.
        /// </summary>
        public static DialogAnswer Answer(Action<Form> act)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            DialogAnswer answer = new DialogAnswer();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !before.Contains(f));
                if (dialog == null)
                    return;
                timer.Dispose();
                answer.Title = dialog.Text;
                answer.Text = string.Join("\n", AllControls(dialog).Select(c => c.Text));
                act(dialog);
            };
            timer.Start();
            return answer;
        }

        /// <summary>
        /// Presses the button that closes a dialog with the given result.
        /// </summary>
        public static Action<Form> Press(DialogResult result)
        {
            return dialog => AllControls(dialog).OfType<Button>().First(b => b.DialogResult == result).PerformClick();
        }

        public static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }

    public class DialogAnswer
    {
        public string Title;
        public string Text;
    }

    /// <summary>
    /// An Editor2 past the licence check in a form, on a database file: the control is built, its
    /// activation panel removed, and its post-licence initialisation run, as a valid licence would.
    /// </summary>
    public sealed class EditorHost : IDisposable
    {
        public Form Form;
        public Editor2 Editor;
        public string DatabasePath;

        public EditorHost(string databasePath)
        {
            DatabasePath = databasePath;
            Ui.Run(() =>
            {
                Form = new Form { Width = 1000, Height = 700 };
                Editor = new Editor2 { Dock = DockStyle.Fill };
                PassLicenceCheck(Editor);
                Form.Controls.Add(Editor);
                Form.Show();
                Editor.InitializeAddIn(new Database(databasePath));
                using (System.Drawing.Graphics g = Form.CreateGraphics())
                    Editor.ResizeControl((int)(Form.ClientSize.Width * 1440 / g.DpiX), (int)(Form.ClientSize.Height * 1440 / g.DpiY));
                Ui.Pump();
            });
        }

        /// <summary>
        /// Removes the control's activation panel and runs its post-licence initialisation.
        /// </summary>
        internal static void PassLicenceCheck(Editor2 editor)
        {
            editor.Controls.Clear();
            typeof(Editor2).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
        }

        internal Editor2Presenter Presenter
        {
            get { return (Editor2Presenter)NinjectKernel.Instance.Get<IEditor2Presenter>(); }
        }

        internal DatabaseProxy Proxy
        {
            get { return NinjectKernel.Instance.Get<DatabaseProxy>(); }
        }

        internal T Window<T>(string text = null) where T : ToolWindow
        {
            return Editor.Controls.Find("MainDockPanel", true).Cast<WeifenLuo.WinFormsUI.Docking.DockPanel>().Single()
                .Contents.OfType<T>().First(w => text == null || w.Text == text);
        }

        internal SoldaNor.DockWindows.TreeView Queries
        {
            get { return Window<SoldaNor.DockWindows.TreeView>(Resources.Queries); }
        }

        internal SoldaNor.DockWindows.TreeView Tables
        {
            get { return Window<SoldaNor.DockWindows.TreeView>(Resources.Tables); }
        }

        internal string StatusText
        {
            get { return Ui.AllControls(Window<StatusWindow>()).OfType<RichTextBox>().Single().Text; }
        }

        internal SQLEditorView[] Editors
        {
            get { return Editor.Controls.Find("MainDockPanel", true).Cast<WeifenLuo.WinFormsUI.Docking.DockPanel>().Single().Documents.OfType<SQLEditorView>().ToArray(); }
        }

        /// <summary>
        /// Clicks a main menu button or Tools item by its text.
        /// </summary>
        internal void Menu(string text)
        {
            ToolStrip menu = (ToolStrip)Editor.Controls.Find("MainMenu", true)[0];
            ToolStripItem item = menu.Items.Cast<ToolStripItem>()
                .Concat(menu.Items.OfType<ToolStripDropDownItem>().SelectMany(i => i.DropDownItems.Cast<ToolStripItem>()))
                .First(i => i.Text == text);
            item.PerformClick();
            Ui.Pump();
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                Editor.CleanupAddIn();
                Form.Dispose();
            });
        }
    }
}
