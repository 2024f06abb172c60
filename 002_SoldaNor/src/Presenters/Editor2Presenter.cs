/*
 * Coordinates a docked SQL query editor. It gathers child presenters for the menus, tree views,
 * status, results and dialogs, docks their views into one main view, and routes menu, tree, editor
 * and keyboard events to shared handlers. Those handlers open, run, save, rename and delete
 * queries through a DatabaseProxy. Init must run after construction: it wires events and picks the
 * query, table, status and results presenters out of the presenter list, and most handlers depend
 * on those. Every SQL editor opened joins the same presenter list, so that list is also the
 * registry that title lookups, close prompts and the modified-query check walk. Plugins of two
 * interface versions are loaded once per process and initialized after the rest of the UI is set
 * up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using log4net;
using SoldaNor.Classes;
using SoldaNor.DerivedControls;
using SoldaNor.EventClasses;
using SoldaNor.Helpers;
using SoldaNor.Interfaces;
using SoldaNor.Properties;
using AppLimit.NetSparkle;
using TreeNodeAdv = Aga.Controls.Tree.TreeNodeAdv;

namespace SoldaNor.Presenters
{
    /// <summary>
    /// The public parameterless command methods below forward to the same private handlers the menu
    /// events use, with a null sender. Handlers that branch on the sender type therefore take their
    /// tree-view or active-editor path for these calls.
    /// </summary>
    internal class Editor2Presenter : PresenterBase, IASECommand, IEditor2Presenter, IDisposable
    {
        /// <summary>
        /// True only while a query tree double-click is being handled. TableQuery_ItemDrag checks
        /// it so a drag raised by the same mouse action is not started.
        /// </summary>
        private bool doubleClickRunInProgress;
        /// <summary>
        /// Static field initializers run in textual order, so PluginExceptions must stay above the
        /// two plugin lists. LoadPlugins appends load failures to it, and InitPlugins reports each
        /// one. Loading happens once, when the class is first used, not once per presenter
        /// instance.
        /// </summary>
        static private List<Exception> PluginExceptions = new List<Exception>();
        static private List<IPlugin> PluginList = PluginLoader.LoadPlugins<IPlugin>(PluginExceptions);
        static private List<IPlugin2> PluginListV2 = PluginLoader.LoadPlugins<IPlugin2>(PluginExceptions);

        /// <summary>
        /// Holds the table last bound to the results grid, so RunQueryInGridOrAccess can dispose it
        /// before the next grid run replaces it.
        /// </summary>
        private DataTable _DataGridResults = null;
        private DatabaseProxy _DatabaseProxy = null;
        /// <summary>
        /// Holds the child presenters whose views are docked into the main view, plus each SQL
        /// editor while it is open. Editors are added in NewSQLPresenter and removed in
        /// EditorWindowClosing.
        /// </summary>
        private List<IPresenter> _Presenters = null;
        private IStatusPresenter _StatusPresenter = null;
        /// <summary>
        /// Assigned only in SetSystemPresenters, like _TablesPresenter and _ResultsPresenter.
        /// Handlers that use these fields therefore need Init to have run first.
        /// </summary>
        private ITreeViewPresenter _QueryPresenter = null;
        private ITreeViewPresenter _TablesPresenter = null;
        private IUserNotificationPresenter _NotificationPresenter = null;
        private IQueryNameDialogPresenter _QueryNameDialogPresenter = null;
        private IQueryComparePresenter _QueryComparePresenter = null;
        private IMainMenuPresenter _MainMenuPresenter = null;
        private IEditorOptionsPresenter _EditorOptionsPresenter = null;
        private IQueryPropertiesPresenter _QueryPropertiesPresenter = null;
        private IResultsGridPresenter _ResultsPresenter = null;
        private IAboutPresenter _AboutPresenter = null;

        private bool _IsDisposed;

        private void MenuPresenter_InstallLicenseClicked(object sender, EventArgs e) 
        {
            if (LicenseHelper.InstallLicense((IWin32Window)_View))
                _View.CallLicenseInstalledInAccess();
        }

        public void Comment()
        {
            MenuPresenter_CommentClicked(null, EventArgs.Empty);
        }

        public void Uncomment()
        {
            MenuPresenter_UncommentClicked(null, EventArgs.Empty);
        }

        public void Run()
        {
            MenuPresenter_RunClicked(null, EventArgs.Empty);
        }

        public void Delete()
        {
            MenuPresenter_DeleteClicked(null, EventArgs.Empty);
        }

        public void Find()
        {
            MenuPresenter_FindClicked(null, EventArgs.Empty);
        }

        public void FindReplace()
        {
            MenuPresenter_FindReplaceClicked(null, EventArgs.Empty);
        }

        public void Help()
        {
            MenuPresenter_HelpClicked(null, EventArgs.Empty);
        }

        public void NewQuery()
        {
            MenuPresenter_NewClicked(null, EventArgs.Empty);
        }

        public void Open()
        {
            MenuPresenter_OpenClicked(null, EventArgs.Empty);
        }

        public void Options()
        {
            MenuPresenter_OptionsClicked(null, EventArgs.Empty);
        }

        public void OpenProperties()
        {
            MenuPresenter_PropertiesClicked(null, EventArgs.Empty);
        }

        public void Undo()
        {
            MenuPresenter_UndoClicked(null, EventArgs.Empty);
        }

        public void Redo()
        {
            MenuPresenter_RedoClicked(null, EventArgs.Empty);
        }

        public void Save()
        {
            MenuPresenter_SaveClicked(null, EventArgs.Empty);
        }

        public void SaveAs()
        {
            MenuPresenter_SaveAsClicked(null, EventArgs.Empty);
        }

        public void Rename()
        {
            MenuPresenter_RenameClicked(null, EventArgs.Empty);
        }

        /// <summary>
        /// Casts the base view on every access, so it throws InvalidCastException if View was set
        /// to something other than an IEditor2View.
        /// </summary>
        private IEditor2View _View
        {
            get
            {
                return (IEditor2View) _BaseView;
            }
        }

        /// <summary>
        /// The notification and about presenters are stored but kept out of _Presenters. As a
        /// result their views are not docked, they get no window menu entry, and WireEvents
        /// attaches nothing to them.
        /// </summary>
        public Editor2Presenter(DatabaseProxy proxy, 
                                IMainMenuPresenter mainMenuPresenter,
                                ITreeViewPresenter[] toolPresenters,
                                IStatusPresenter statusPresenter,
                                IUserNotificationPresenter notificationPresenter,
                                IQueryNameDialogPresenter queryNameDialogPresenter,
                                IQueryComparePresenter queryComparePresenter,
                                IEditorOptionsPresenter editorOptionsPresenter,
                                IQueryPropertiesPresenter queryPropertiesPresenter,
                                IResultsGridPresenter resultsPresenter,
                                IAboutPresenter aboutPresenter)
        {
            // Runs before anything else so that settings carried over from a previous install are
            // in place before Init and the handlers read them.
            UpgradeSettings();
            _DatabaseProxy = proxy;

            // Create list of presenters
            _Presenters = new List<IPresenter>();
            _Presenters.Add(mainMenuPresenter);
            // The tool presenters are expected to include the query and table tree views, which
            // SetSystemPresenters later finds by their concrete class.
            _Presenters.AddRange(toolPresenters);
            _Presenters.Add(statusPresenter);
            _Presenters.Add(queryNameDialogPresenter);
            _Presenters.Add(queryComparePresenter);
            _Presenters.Add(editorOptionsPresenter);
            // The explicit cast throws InvalidCastException during construction if the given query
            // properties presenter does not implement IPresenter.
            _Presenters.Add((IPresenter)queryPropertiesPresenter);
            _Presenters.Add(resultsPresenter);

            // store presenters as appropriate presenter
            _MainMenuPresenter = mainMenuPresenter;
            _StatusPresenter = statusPresenter;
            _NotificationPresenter = notificationPresenter;
            _QueryNameDialogPresenter = queryNameDialogPresenter;
            _QueryComparePresenter = queryComparePresenter;
            _EditorOptionsPresenter = editorOptionsPresenter;
            _QueryPropertiesPresenter = queryPropertiesPresenter;
            _AboutPresenter = aboutPresenter;

            // The license event is wired here on the injected main menu presenter, separately from
            // the event wiring done in Init.
            _MainMenuPresenter.InstallLicenseClicked += MenuPresenter_InstallLicenseClicked;
        }

        /// <summary>
        /// Fires when the main view closes, so version-two plugins get their Unload call before the
        /// window goes away.
        /// </summary>
        private void _View_ViewClosing(object sender, ViewClosingEventArgs e)
        {
            UnloadPlugins();
        }

        // Necessary to preserve settings after an update to the app
        private void UpgradeSettings()
        {
            // Settings.Default.Upgrade copies user settings from the previous installed version.
            // Stamping SettingsVersion with the current assembly version and saving makes the
            // upgrade run once per new version. Later starts of the same version find the stamp
            // equal and skip the upgrade.
            var Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (Settings.Default.SettingsVersion != Version.ToString())
            {
                Settings.Default.Upgrade();
                Settings.Default.SettingsVersion = Version.ToString();
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Call once, after construction. Each step below relies on the ones before it.
        /// </summary>
        public void Init(IEditor2View view)
        {
            View = view;
            // Every child presenter's view is docked before the saved dock layout is restored over
            // them.
            foreach (IPresenter presenter in _Presenters)
            {
                _View.AddView(presenter.View);
            }
            _View.DeserializeDockState();
            WireEvents();

            // Menus are added only after events are wired. Plugins are initialized last so they
            // receive a complete main menu, dock panel and list of system windows.
            SetSystemPresenters();

            InitPlugins();
        }

        /// <summary>
        /// A presenter can match several of these tests. The query, table, status and results
        /// matches test concrete classes, so another implementation of the same interfaces would
        /// not be picked up here.
        /// </summary>
        private void SetSystemPresenters()
        {
            // special casing for now
            foreach (IPresenter presenter in _Presenters)
            {
                if (presenter is ISystemPresenter)
                {
                    AddSystemWindowMenu(presenter);
                }
                if (presenter is QueryPresenter)
                {
                    _QueryPresenter = (QueryPresenter)presenter;
                    AddQueryPresenterMenus();
                }
                if (presenter is TablePresenter)
                {
                    _TablesPresenter = (TablePresenter)presenter;
                    // This call must follow the assignment above, because SyncTableSearchSetting
                    // writes through _TablesPresenter.
                    SyncTableSearchSetting();
                    AddTablePresenterMenus();
                }
                if (presenter is StatusPresenter)
                {
                    _StatusPresenter = (StatusPresenter)presenter;
                    // Adds the status window's context menu items, which copy the selected status
                    // text or clear the window.
                    AddStatusPresenterMenus();
                }
                if (presenter is ResultsGridPresenter)
                {
                    _ResultsPresenter = (ResultsGridPresenter) presenter;
                }
            }
        }

        private void AddStatusPresenterMenus()
        {
            _StatusPresenter.AddMenuItem("Copy", StatusPresenter_CopyClicked);
            _StatusPresenter.AddMenuItem("Clear", StatusPresenter_ClearClicked);
        }

        private void StatusPresenter_CopyClicked(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on null or empty text, so this check avoids an exception
            // when nothing is selected.
            if (!String.IsNullOrEmpty(_StatusPresenter.SelectedText))
            {
                Clipboard.SetText(_StatusPresenter.SelectedText);
            }
        }

        private void StatusPresenter_ClearClicked(object sender, EventArgs e)
        {
            _StatusPresenter.Clear();
        }

        private void AddQueryPresenterMenus()
        {
            // Context menu items for the query tree. They reuse the main menu handlers, which read
            // the tree's selected nodes when the sender is not an editor.
            _QueryPresenter.AddMenuItem("Open", MenuPresenter_OpenClicked, false);
            _QueryPresenter.AddMenuItem("Run", MenuPresenter_RunClicked, false);
            _QueryPresenter.AddMenuItem("Rename", MenuPresenter_RenameClicked, true);
            _QueryPresenter.AddMenuItem("Save As...", MenuPresenter_SaveAsClicked, true);
            _QueryPresenter.AddMenuItem("Delete", MenuPresenter_DeleteClicked, false);
            _QueryPresenter.AddMenuItem("Properties", MenuPresenter_PropertiesClicked, true);

            // Ctrl+R in the query tree runs the selected queries through the same path as the Run
            // menu item.
            _QueryPresenter.AddShortcutKey(Keys.Control | Keys.R, MenuPresenter_RunClicked);
            SetDefaultQueryItem();
        }

        /// <summary>
        /// Keeps the tree's bold default menu item in line with what
        /// QueryPresenter_NodeDoubleClicked does for the same setting. It is called again after the
        /// options dialog closes.
        /// </summary>
        private void SetDefaultQueryItem()
        {
            if (Settings.Default.DoubleClickQueriesToOpen)
            {
                _QueryPresenter.SetDefaultMenuItem("Open");
            }
            else
            {
                _QueryPresenter.SetDefaultMenuItem("Run");
            }
        }

        private void AddTablePresenterMenus()
        {
            _TablesPresenter.AddMenuItem("Open", MenuPresenter_OpenClicked, false);
            // Table nodes offer only Open, which is also their double-click action.
            _TablesPresenter.SetDefaultMenuItem("Open");
        }

        private void InitPlugins()
        {
            // Write any plugin exception to the status box
            foreach (Exception exception in PluginExceptions)
            {
                // A plugin name is available only from LoadPluginException. For any other load
                // failure the message is shown with an empty name.
                string PluginName = string.Empty;
                if (exception is LoadPluginException)
                {
                    PluginName = ((LoadPluginException)exception).PluginName;
                }
                ShowStatusMessage(StatusMessageType.Error, Resources.ErrorInitPlugin, PluginName, exception.GetBaseException().Message);
            }
            // Version-one plugins only get a menu entry and, when they expose options, a tab in
            // the options dialog. Their action runs later through MenuPresenter_PluginClicked on
            // the active editor.
            foreach (IPlugin plugin in PluginList)
            {
                _MainMenuPresenter.AddPluginMenuItem(plugin);
                if (plugin.Options != null)
                {
                    _EditorOptionsPresenter.AddOptionsTab(plugin.Name, plugin.Options);
                }
            }
            foreach(IPlugin2 plugin in PluginListV2)
            {
                // Each version-two plugin is initialized in its own try block, so one failing
                // plugin is reported in the status window and the rest still initialize.
                try
                {
                    PluginContext2 context = new PluginContext2();
                    // Controls.Find searches child controls recursively by name. Indexing [0]
                    // throws when no control carries that name, and the casts throw if the views
                    // are not the concrete MainMenuView and Editor2 classes. Either failure lands
                    // in the catch below.
                    context.MainMenu = (ToolStrip)((MainMenuView)_MainMenuPresenter.View).Controls.Find("MainMenu", true)[0];
                    context.DockPanel = (WeifenLuo.WinFormsUI.Docking.DockPanel)((Editor2)_View).Controls.Find("MainDockPanel", true)[0];
                    // The system windows passed to the plugin are the views of every
                    // ISystemPresenter in the list at this point, so no SQL editors are included
                    // yet.
                    context.SystemWindows =
                        _Presenters.Where(i => i is ISystemPresenter)
                                   .Select(i => (ISystemWindow)i.View)
                                   .ToArray();
                    context.Database = _DatabaseProxy;
                    // Giving the plugin this presenter as its command object lets it call the
                    // public command methods such as Run, Save and Open.
                    context.Command = this;
                    context.NativeInterface.RawEditorPresenter = this;
                    context.NativeInterface.RawEditorView = View;
                    plugin.Initialize(context);
                }
                catch (Exception e)
                {
                    ShowStatusMessage(StatusMessageType.Error, Resources.ErrorInitPlugin, plugin.Name, e.GetBaseException().Message);
                }
            }
        }

        private void UnloadPlugins()
        {
            // No exception is caught here, so an Unload that throws stops the remaining plugins
            // from being unloaded.
            foreach (IPlugin2 plugin in PluginListV2)
            {
                plugin.Unload();
            }
        }

        /// <summary>
        /// Attaches handlers once, in Init. Editors created later are wired separately in
        /// NewSQLPresenter.
        /// </summary>
        private void WireEvents()
        {
            foreach (IPresenter presenter in _Presenters)
            {
                if (presenter is ISystemPresenter)
                {
                    // Closing a system window is turned into hiding it; see SystemWindowClosing.
                    presenter.Closing += SystemWindowClosing;
                }
                if (presenter is QueryPresenter)
                {
                    ITreeViewPresenter QueryPresenter = (ITreeViewPresenter)presenter;
                    QueryPresenter.NodeDoubleClicked += QueryPresenter_NodeDoubleClicked;
                    QueryPresenter.FilterXButtonClicked += TreeViewPresenter_FilterXButtonClicked;
                    QueryPresenter.NodeNameChanged += QueryPresenter_NodeNameChanged;
                    QueryPresenter.ItemDrag += TableQuery_ItemDrag;
                    QueryPresenter.DeleteClicked += MenuPresenter_DeleteClicked;
                    // The initial filter text for each tree comes from user settings.
                    QueryPresenter.DefaultFilter = Settings.Default.DefaultQueryFilter;
                    QueryPresenter.SpecialKeyPressed += QueryPresenter_SpecialKeyPressed;
                }
                if (presenter is TablePresenter)
                {
                    ITreeViewPresenter TablePresenter = (ITreeViewPresenter)presenter;
                    TablePresenter.FilterXButtonClicked += TreeViewPresenter_FilterXButtonClicked;
                    TablePresenter.ItemDrag += TableQuery_ItemDrag;
                    TablePresenter.NodeDoubleClicked += TablePresenter_NodeDoubleClicked;
                    TablePresenter.DefaultFilter = Settings.Default.DefaultTableFilter;
                    // Table and query trees share one special-key handler, which passes the key to
                    // the view.
                    TablePresenter.SpecialKeyPressed += QueryPresenter_SpecialKeyPressed;
                }

                if (presenter is IMainMenuPresenter)
                {
                    IMainMenuPresenter MenuPresenter = (IMainMenuPresenter)presenter;
                    MenuPresenter.NewClicked += MenuPresenter_NewClicked;
                    MenuPresenter.SaveClicked += MenuPresenter_SaveClicked;
                    MenuPresenter.OpenClicked += MenuPresenter_OpenClicked;
                    MenuPresenter.RunClicked += MenuPresenter_RunClicked;
                    MenuPresenter.UndoClicked += MenuPresenter_UndoClicked;
                    MenuPresenter.RedoClicked += MenuPresenter_RedoClicked;
                    MenuPresenter.CommentClicked += MenuPresenter_CommentClicked;
                    MenuPresenter.UncommentClicked += MenuPresenter_UncommentClicked;
                    MenuPresenter.OptionsClicked += MenuPresenter_OptionsClicked;
                    MenuPresenter.PluginClicked += MenuPresenter_PluginClicked;
                    MenuPresenter.FindClicked += MenuPresenter_FindClicked;
                    MenuPresenter.FindReplaceClicked += MenuPresenter_FindReplaceClicked;
                    MenuPresenter.HelpClicked += MenuPresenter_HelpClicked;
                }

                if (presenter is IEditorOptionsPresenter)
                {
                    ((IEditorOptionsPresenter)presenter).UpdateCheckNow += Editor2Presenter_UpdateCheckNow;
                }
            }

            // View-level events: the close veto, dock layout saving, error reports, plugin
            // unloading and tracking of the last active editor.
            _View.OkToClose += _View_OkToClose;
            _View.BeforeApplicationClose += _View_BeforeApplicationClose;
            _View.ErrorReport += _View_ErrorReport;
            _View.ViewClosing += _View_ViewClosing;
            _View.ActiveItemChanged += _View_ActiveItemChanged;
        }

        /// <summary>
        /// Keeps LastActiveEditor pointing at the most recently focused editor, so menu commands
        /// still reach it while a tree or the status window has focus. It is cleared once no editor
        /// remains in the presenter list. Switching to a non-editor window leaves it unchanged,
        /// because GetActiveEditor then returns the stored value, which is reassigned as is.
        /// </summary>
        private void _View_ActiveItemChanged(object sender, ActiveViewEventArgs e)
        {
            if (GetSQLEditors().Count() == 0)
            {
                LastActiveEditor = null;
            }

            ISQLEditorPresenter ActiveEditor = GetActiveEditor();
            if (ActiveEditor != null)
            {
                LastActiveEditor = ActiveEditor;
            }
        }

        private void QueryPresenter_SpecialKeyPressed(object sender, KeyEventArgs e)
        {
            // The key code is passed to the view as a plain int.
            _View.SpecialKeyPressedEvent((int)e.KeyCode);
        }

        private void Editor2Presenter_UpdateCheckNow(object sender, EventArgs e)
        {
            // The update button is disabled for the length of the check and re-enabled after a
            // reply is handled.
            _EditorOptionsPresenter.CheckForUpdatesEnabled = false;
            using (Sparkle sparkle = new Sparkle(HelperMethods.UpdateURL, System.Reflection.Assembly.GetExecutingAssembly().Location))
            {
                NetSparkleConfiguration Config = new NetSparkleConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);

                NetSparkleAppCastItem ApplicationUpdate;
                // IsUpdateRequired decides between three outcomes. A newer item starts
                // NetSparkle's own update loop. No item at all means the appcast could not be
                // fetched, so the user is told the server couldn't be reached. An item that is not
                // newer means this build is current.
                if(sparkle.IsUpdateRequired(Config, out ApplicationUpdate))
                {
                    // StartLoop runs asynchronously, so the calling thread sleeps five seconds
                    // before the button is re-enabled and the Sparkle instance is disposed.
                    sparkle.StartLoop(true, true);
                    // Waiting to give NetSparkle a chance to check for updates, since it is async
                    System.Threading.Thread.Sleep(5000);
                } else if (ApplicationUpdate == null)
                {
                    _NotificationPresenter.UserNotification(_View, StatusMessageType.Error, string.Format(Resources.CouldntContactServer, Resources.ContactEmail), Resources.CouldntContactServerTitle);
                } else {
                    _NotificationPresenter.UserNotification(_View, StatusMessageType.Error, Resources.RunningLatestVersion, Resources.RunningLatestVersionTitle);
                }
                _EditorOptionsPresenter.CheckForUpdatesEnabled = true;
            }
        }

        private void MenuPresenter_HelpClicked(object sender, EventArgs e)
        {
            // The about dialog is owned by this presenter's dialog host.
            _AboutPresenter.ShowDialog(this);
        }

        private void MenuPresenter_FindReplaceClicked(object sender, EventArgs e)
        {
            // Find and replace act on the editor GetActiveEditor returns, which may be the last
            // focused editor rather than the window that now has focus. With no editor they do
            // nothing.
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                editor.ShowFindReplace();
            }
        }

        private void MenuPresenter_FindClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                editor.ShowFind();
            }
        }

        /// <summary>
        /// Only asks the view to open the table by name. No database lookup happens in this
        /// presenter.
        /// </summary>
        public void OpenTable(string tableName)
        {
            _View.DoOpenTable(tableName);
        }

        private void TablePresenter_NodeDoubleClicked(object sender, TreeViewNodeDoubleClickedArgs e)
        {
            // Only top-level nodes, whose grandparent is null, are tables. Deeper nodes such as
            // fields are left unhandled, so the tree keeps its own double-click behaviour for
            // them.
            if (e.Node.Parent.Parent == null)
            {
                // root node
                _View.DoOpenTable(e.Node.ToString());
                e.Handled = true;
            }
        }

        private void TableQuery_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Skipped while a double-click is being handled, so the second click of a double-click
            // does not also start a drag.
            if (!doubleClickRunInProgress)
            {
                // Modified to support multi-select drag drop
                string[] names = ((TreeNodeAdv[])e.Item).Select(node => string.Format("[{0}]", node.ToString())).ToArray();
                string final = string.Join(", ", names);
                _QueryPresenter.DoDragDrop(final, DragDropEffects.Copy);
            }
        }

        private void NewPresenter_DragDrop(object sender, DragEventArgs e)
        {
            ISQLEditorPresenter editor = sender as ISQLEditorPresenter;

            if (editor == null)
            {
                return;
            }

            // Only string payloads are accepted; any other drop is ignored.
            if (e.Data.GetDataPresent(typeof(string)) == false)
            {
                return;
            }
            string Text = (string) e.Data.GetData(typeof(string));

            // For a query with an ODBC connect string, every square bracket in the dropped text
            // becomes a double quote. For example, "[Orders], [Customers]" becomes "\"Orders\",
            // \"Customers\"". Brackets inside names are replaced too.
            if (!string.IsNullOrEmpty(editor.QueryProperties.ODBCConnectString))
            {
                // pass through quoted text
                Text = Text.Replace('[', '\"').Replace(']', '\"');
            }

            editor.InsertText(Text);
        }

        private void _View_ErrorReport(object sender, ErrorReportEventArgs e)
        {
            // View errors are routed into the same status-message path as presenter errors, so the
            // SaveError message-box setting applies to them as well.
            ShowStatusMessage(e.ErrorType, e.Message);
        }

        private void QueryPresenter_NodeNameChanged(object sender, NameChangedEventArgs e)
        {
            // The open editor is looked up by its old name before renaming, because its title
            // still holds that name.
            ISQLEditorPresenter editing = GetEditorPresenterByName(e.OldName);

            try
            {
                // Only COMException from the rename is caught. On failure the tree node's text and
                // the editor title are set back to the old name and the tree is refreshed so it
                // matches the database again.
                _DatabaseProxy.RenameQuery(e.OldName, e.NewName);
                if (editing != null)
                {
                    editing.Title = e.NewName;
                }
                ShowStatusMessage(StatusMessageType.Information, Resources.QueryRenamed, e.OldName, e.NewName);
                _QueryPresenter.Refresh();
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                ShowStatusMessage(StatusMessageType.Error, exception.GetBaseException().Message);
                ((Aga.Controls.Tree.Node)e.Node.Tag).Text = e.OldName;
                if (editing != null)
                {
                    editing.Title = e.OldName;
                }
                _QueryPresenter.Refresh();
            }
        }

        private void TreeViewPresenter_FilterXButtonClicked(object sender, EventArgs e)
        {
            ((ITreeViewPresenter)sender).FilterText = string.Empty;
        }

        private void MenuPresenter_PluginClicked(object sender, PluginClickedEventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                // Version-one plugin actions run against the editor GetActiveEditor returns, using
                // the tab width from settings. With no editor the click does nothing.
                IPluginContext context = new EditorContext(editor, Settings.Default.TabWidth);
                e.Plugin.PerformAction(context);
            }
        }

        private void MenuPresenter_OptionsClicked(object sender, EventArgs e)
        {
            // The dialog may change settings that these two trees cache, so both are re-synced
            // afterwards whatever button closed the dialog.
            _EditorOptionsPresenter.ShowDialog(this);
            SyncTableSearchSetting();
            SetDefaultQueryItem();
        }

        /// <summary>
        /// The setting is inverted: TableSearchForFields true sets FilterRootOnly false, so the
        /// table filter also matches field nodes below each table.
        /// </summary>
        private void SyncTableSearchSetting()
        {
            // need to invert the setting
            _TablesPresenter.FilterRootOnly = !Settings.Default.TableSearchForFields;
        }

        private void MenuPresenter_UncommentClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                editor.UncommentSelectedLines();
            }
        }

        private void MenuPresenter_CommentClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();

            if (editor != null)
            {
                // The setting lets the comment command toggle comments on lines that are already
                // commented.
                editor.CommentSelectedLines(Settings.Default.CtrlQTogglesComments);
            }
        }

        /// <summary>
        /// The queries to run depend on the active window. An editor gives its own title. The
        /// Queries tree gives its selected node names. Any other window shows a warning, and the
        /// empty list makes RunQueries do nothing. With no active window the method returns before
        /// RunQueries.
        /// </summary>
        private void MenuPresenter_RunClicked(object sender, EventArgs e)
        {
            IView activeWindow = _View.GetActiveWindow();
            string[] queryNames = new string[] { };
            if (activeWindow == null)
            {
                return;
            }
            if (activeWindow is ISQLEditorView)
            {
                // If the editor view is active but GetActiveEditor finds no presenter for it,
                // queryNames stays empty and nothing runs.
                ISQLEditorPresenter editor = GetActiveEditor();
                if (editor != null)
                {
                    queryNames = new string[] { editor.Title };
                }
            }
            else if (activeWindow.Text == Resources.Queries)
            {
                queryNames = _QueryPresenter.SelectedNodes.Select(i => i.ToString()).ToArray();
            }
            else
            {
                queryNames = new string[] { };
                ShowStatusMessage(StatusMessageType.Warning, Resources.PleaseSelectQueryToRun);
            }
            RunQueries(queryNames);
        }

        private void _View_BeforeApplicationClose(object sender, EventArgs e)
        {
            // The dock layout is saved before the application closes, so DeserializeDockState in
            // Init can restore it on the next start.
            _View.SerializeDockState();
        }

        private void _View_OkToClose(object sender, OkToCloseEventArgs e)
        {
            // Closing is refused while any open editor reports unsaved changes.
            e.IsOkToClose = !ModifiedQueriesExist;
        }

        /// <summary>
        /// If an editor with this name is already open it is only activated. Otherwise the SQL is
        /// loaded and a new editor is docked. Any exception is shown in the status window, and the
        /// wait cursor is reset in the finally block on every path, including the early return.
        /// </summary>
        public void OpenQuery(string queryName)
        {
            try
            {
                _View.Cursor = Cursors.WaitCursor;

                // The query element is fetched before the activation check, so a name unknown to
                // the database raises an error even when an editor tab with that name is open.
                QueryElement queryElement = _DatabaseProxy.GetQueryElement(queryName);

                if (!_View.ActivateEditorWindow(queryName))
                {
                    string sql;
                    bool conflicting = false;
                    // EditedExternally outputs the SQL to use. When the stored text and the base
                    // SQL disagree, the conflict is resolved either by taking the full text or by
                    // the compare dialog, depending on a setting.
                    if (queryElement.EditedExternally(out sql))
                    {
                        conflicting = true;
                        if (Settings.Default.ConflictingChangesChooseEditor)
                        {
                            sql = queryElement.GetQueryFullTextSQL();
                        }
                        else
                        {
                            sql = _QueryComparePresenter.CompareQueries(this.View, queryElement.GetQueryFullTextSQL(), queryElement.GetQueryBaseSQL());
                        }

                        // A blank result, such as a cancelled compare dialog, aborts the open
                        // without creating an editor.
                        if (String.IsNullOrWhiteSpace(sql))
                        {
                            return;
                        }
                    }
                    ISQLEditorPresenter editor = NewSQLPresenter();
                    editor.Title = queryName;
                    editor.SQL = sql;
                    editor.QueryProperties = queryElement.GetQueryPropertyValues();
                    // A resolved conflict opens marked as modified, so the chosen text must be
                    // saved before closing or running without a prompt.
                    editor.IsModified = conflicting;

                    _View.AddView(editor.View);
                }
            }
            catch (Exception exception)
            {
                ShowStatusMessage(StatusMessageType.Error, exception.GetBaseException().Message);
            }
            finally
            {
                _View.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the properties dialog for either the editor that raised the event or the first
        /// selected tree node. Resources.QueryProperties is a format string that receives the query
        /// name. Values are written to the database only when the query already exists there.
        /// </summary>
        private void MenuPresenter_PropertiesClicked(object sender, EventArgs e)
        {
            string id = Resources.QueryProperties;
            string name;
            QueryElement query = null;

            ISQLEditorPresenter editor = sender as ISQLEditorPresenter;
            if (editor != null)
            {
                // from editor window
                name = editor.Title;
                IQueryPropertyValues propValues = null;
                query = _DatabaseProxy.GetQueryElement(name);
                // For a query not yet saved, reading properties from the database fails. The
                // editor's own values are then used, because they were set when the query was
                // opened or last edited.
                try
                {
                    // get from database first, this will get the latest information
                    propValues = query.GetQueryPropertyValues();
                }
                catch
                {
                    // Which means this query doesn't exist yet...
                    // Use the values from the editor's query property values, which should be up to date since this was given to the user via the
                    // open query function
                }
                if (propValues != null)
                {
                    // Update with the latest info
                    editor.QueryProperties = propValues;
                }
                _QueryPropertiesPresenter.SetDialogValues(editor.QueryProperties.ODBCConnectString, editor.QueryProperties.ODBCReturnsRecords, editor.QueryProperties.Description);
                id = string.Format(id, name);
            }
            else
            {
                // from tree view
                TreeNodeAdv node = _QueryPresenter.SelectedNodes.FirstOrDefault();
                if (node == null)
                {
                    return;
                }
                name = node.ToString();
                query = _DatabaseProxy.GetQueryElement(name);
                QueryPropertyValues dialogValues = query.GetQueryPropertyValues();
                _QueryPropertiesPresenter.SetDialogValues(dialogValues.ODBCConnectString, dialogValues.ODBCReturnsRecords, dialogValues.Description);
                id = string.Format(id, name);
            }
            _QueryPropertiesPresenter.Title = id;
            _QueryPropertiesPresenter.IsDirty = false;
            if (_QueryPropertiesPresenter.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    if (_DatabaseProxy.QueryExists(name))
                    {
                        QueryPropertyValues dialogResults = _QueryPropertiesPresenter.Properties;
                        // With no ODBC connect string, ODBCReturnsRecords is forced to true before
                        // saving, whatever the dialog returned.
                        if (string.IsNullOrEmpty(dialogResults.ODBCConnectString))
                        {
                            dialogResults.ODBCReturnsRecords = true;
                        }
                        query.SaveQueryPropertyValues(dialogResults); 
                    }
                    // The editor gets the dialog values even when the query isn't in the database.
                    // An unsaved query keeps them until SaveQuery writes them with the SQL.
                    if (editor != null)
                    {
                        // need to set this because we may currently have write-based query properies in the editor window
                        // which may not be saved in the database.
                        editor.QueryProperties = _QueryPropertiesPresenter.Properties;
                    }
                }
                catch (System.Runtime.InteropServices.COMException exception)
                {
                    Exception comException = exception;
                    // Walks to the innermost exception so the status window shows the underlying
                    // COM message rather than a wrapper.
                    while (comException.InnerException != null)
                    {
                        comException = comException.InnerException;
                    }
                    ShowStatusMessage(StatusMessageType.Error, comException.Message);
                }
            }
        }

        private void MenuPresenter_SaveAsClicked(object sender, EventArgs e)
        {
            // Save As works only on exactly one selected tree node. Zero or several selected nodes
            // make it return without a dialog.
            List<TreeNodeAdv> tags = _QueryPresenter.SelectedNodes.ToList();
            if (tags.Count != 1)
            {
                return;
            }
            object tag = tags[0].Tag;

            _QueryNameDialogPresenter.QueryName = tag.ToString();
            _QueryNameDialogPresenter.Title = string.Format(Resources.SaveQueryAs, tag.ToString());

            if (_QueryNameDialogPresenter.ShowDialog(this) == DialogResult.OK)
            {
                string oldName = tag.ToString();
                string newName = _QueryNameDialogPresenter.QueryName;

                try
                {
                    // A false result from SaveAs and a COMException both report as SaveError, so
                    // the ShowSaveErrorsInMessageBox setting decides whether the user sees a
                    // message box.
                    if (!_DatabaseProxy.SaveAs(oldName, newName))
                    {
                        ShowStatusMessage(StatusMessageType.SaveError, Resources.CouldntSaveAs, oldName, newName);
                    }
                }
                catch (System.Runtime.InteropServices.COMException exception)
                {
                    ShowStatusMessage(StatusMessageType.SaveError, Resources.GenericError, exception.GetBaseException().Message);
                }
            }
        }

        private void MenuPresenter_DeleteClicked(object sender, EventArgs e)
        {
            // Always reads the query tree's selection, whatever the sender, so Delete from the
            // tree context menu, the tree key and the public command behave alike.
            string[] queryNames = _QueryPresenter.SelectedNodes.Select(i => i.ToString()).ToArray();

            if (queryNames.Length == 0)
            {
                return;
            }

            // One query uses the single-name prompt. Several use the multiple prompt with
            // MakeQueryList, so deleting 12 queries lists 10 names and a line for the 2 more.
            string text = (queryNames.Length == 1) ? Resources.AreYouSureDelete : Resources.AreYouSureDeleteMultiple;
            text = string.Format(text, (queryNames.Length == 1) ? queryNames[0] : MakeQueryList(queryNames));

            if (_NotificationPresenter.UserNotification(_View, StatusMessageType.Question,
                                    text,
                                     Resources.AreYouSureTitle,
                                      MessageBoxButtons.YesNo) != DialogLibrary.NotificationDialogResult.Yes)
            {
                return;
            }

            // Each query is deleted in its own try block, so a COM error on one is reported and
            // the rest are still deleted.
            foreach (string s in queryNames)
            {
                try
                {
                    _DatabaseProxy.DeleteQuery(s);

                    ISQLEditorPresenter editing = GetEditorPresenterByName(s);
                    if (editing != null)
                    {
                        // Setting DeletingQuery before Close makes EditorWindowClosing skip the
                        // unsaved-changes prompt for a query that no longer exists.
                        editing.DeletingQuery = true;
                        editing.Close();
                    }
                    ShowStatusMessage(StatusMessageType.Information, Resources.QueryDeleted, s);
                }
                catch (System.Runtime.InteropServices.COMException exception)
                {
                    ShowStatusMessage(StatusMessageType.Error, Resources.ErrorDeletingQueries, s, exception.GetBaseException().Message);
                }
            }
        }

        private void MenuPresenter_RenameClicked(object sender, EventArgs e)
        {
            // From an editor the name is asked for in a dialog; from anywhere else the selected
            // tree node is put into in-place editing, and its NodeNameChanged event does the
            // database rename.
            if (sender is SQLEditorPresenter)
            {
                SQLEditorPresenter Editor = (SQLEditorPresenter)sender;

                _QueryNameDialogPresenter.QueryName = Editor.Title;
                _QueryNameDialogPresenter.Title = string.Format(Resources.RenameQuery, Editor.Title);

                if (_QueryNameDialogPresenter.ShowDialog(this) == DialogResult.OK)
                {
                    string oldName = Editor.Title;
                    string newName = _QueryNameDialogPresenter.QueryName;

                    // A name already in the database is refused before anything is changed.
                    if (_DatabaseProxy.QueryExists(newName))
                    {
                        ShowStatusMessage(StatusMessageType.Error, Resources.QueryNameAlreadyExists, newName);
                        return;
                    }

                    // don't have a treenode from the editor... need to find it
                    var node = _QueryPresenter.Nodes.Where(i => i.ToString() == oldName).FirstOrDefault();

                    if (node == null)
                    {
                        // No tree node means the query has not been saved yet, so only the editor
                        // title changes and the new name is used at the next save.
                        Editor.Title = newName;
                    }
                    else
                    {
                        ((Aga.Controls.Tree.Node)node.Tag).Text = newName;
                        // Sets the node text first, then reuses the tree rename handler so the
                        // database rename and any rollback follow the same path as an in-place
                        // edit.
                        QueryPresenter_NodeNameChanged(_QueryPresenter, new NameChangedEventArgs(node, oldName, newName));
                    }
                }
            }
            else
            {
                // event was sent from the query tree view
                // begin edit on selected node
                _QueryPresenter.SelectedNodeBeginEdit();
            }
        }

        private void MenuPresenter_RedoClicked(object sender, EventArgs e)
        {
            // Undo and redo prefer the active or last active editor. The sender is used only when
            // no such editor exists.
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                editor.Redo();
            }
            else if (sender is ISQLEditorPresenter)
            {
                (sender as ISQLEditorPresenter).Redo();
            }
        }

        private void MenuPresenter_UndoClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                editor.Undo();
            }
            else if (sender is ISQLEditorPresenter)
            {
                (sender as ISQLEditorPresenter).Undo();
            }
        }

        private void EditorWindowClosing(object sender, ViewClosingEventArgs e)
        {
            // While the view reports that the user is closing the add-in, editors close with no
            // save prompt and stay in the presenter list.
            if (_View.UserClosingAddin)
            {
                return;
            }

            if (sender is ISQLEditorPresenter)
            {
                ISQLEditorPresenter editor = (ISQLEditorPresenter)sender;

                // The prompt appears only for modified editors whose query is not being deleted.
                // Cancel, or a Yes whose save fails, keeps the window open through e.Cancel. No
                // closes without saving.
                if (editor.IsModified && !editor.DeletingQuery)
                {
                    var NotificationResult = _NotificationPresenter.UserNotification(_View, StatusMessageType.Question,
                        string.Format(Resources.QueryModifiedClose, editor.Title),
                        Resources.SaveChangesTitle, MessageBoxButtons.YesNoCancel);
                    if (NotificationResult == DialogLibrary.NotificationDialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else if (NotificationResult == DialogLibrary.NotificationDialogResult.Yes)
                    {
                        if (!SaveQuery(editor.Title))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                // Removing the editor from _Presenters takes it out of every later editor lookup,
                // the modified check and GetActiveEditor's search.
                _Presenters.Remove(editor);
                _View.RemoveView(editor.View);
            }
        }

        private void MenuPresenter_OpenClicked(object sender, EventArgs e)
        {
            IView window = _View.GetActiveWindow();
            // The kind of tree is told apart by its window text, compared against the resource
            // captions for the query and table windows.
            if (window is ITreeView && window.Text == Resources.Queries)
            {
                foreach (TreeNodeAdv item in _QueryPresenter.SelectedNodes)
                {
                    // Each selected query is opened in turn. An error on one is reported inside
                    // OpenQuery and does not stop the others.
                    OpenQuery(item.ToString());
                }
            }
            else if (window is ITreeView && window.Text == Resources.Tables)
            {
                foreach (Aga.Controls.Tree.TreeNodeAdv item in _TablesPresenter.SelectedNodes)
                {
                    OpenTable(item.ToString());
                }
            }
            else
            {
                ShowStatusMessage(StatusMessageType.Warning, Resources.PleaseSelectQueryToOpen);
            }
        }

        private void MenuPresenter_SaveClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = GetActiveEditor();
            if (editor != null)
            {
                // SaveQuery reports its own outcome in the status window, so its result is not
                // needed here.
                SaveQuery(editor.Title);
            }
        }

        /// <summary>
        /// The editor that most recently had focus. It is set and cleared in
        /// _View_ActiveItemChanged.
        /// </summary>
        private ISQLEditorPresenter LastActiveEditor { get; set; }

        /// <summary>
        /// When the active window is an editor, its presenter is found by comparing views.
        /// Otherwise the last active editor is returned, which may be null.
        /// </summary>
        public ISQLEditorPresenter GetActiveEditor()
        {
            var activeView = _View.GetActiveWindow();
            if (!(activeView is ISQLEditorView))
            {
                if (LastActiveEditor != null)
                {
                    return LastActiveEditor;
                }
                return null;
            }
            return GetSQLEditors().Where(i => i.View.Equals(activeView)).FirstOrDefault();
        }

        private ISQLEditorPresenter NewSQLPresenter()
        {
            // Every new editor joins _Presenters, which makes it visible to GetSQLEditors, and is
            // wired to the same shared handlers as the main menu. The caller must set the title
            // and dock the view.
            ISQLEditorPresenter editor = SQLEditorPresenter.NewPresenter();

            _Presenters.Add(editor);

            editor.PropertiesClicked += MenuPresenter_PropertiesClicked;
            editor.SaveClicked += MenuPresenter_SaveClicked;
            editor.RunClicked += MenuPresenter_RunClicked;
            // Closing goes through EditorWindowClosing, which handles the save prompt and removal
            // from the presenter list.
            editor.Closing += EditorWindowClosing;
            editor.UndoClicked += MenuPresenter_UndoClicked;
            editor.RedoClicked += MenuPresenter_RedoClicked;
            editor.CommentClicked += MenuPresenter_CommentClicked;
            editor.UncommentClicked += MenuPresenter_UncommentClicked;
            editor.RenameClicked += MenuPresenter_RenameClicked;
            editor.DragDrop += NewPresenter_DragDrop;
            editor.FindClicked += MenuPresenter_FindClicked;
            editor.FindReplaceClicked += MenuPresenter_FindReplaceClicked;
            editor.CloseClicked += NewPresenter_CloseClicked;
            editor.CloseAllButThisClicked += NewPresenter_CloseAllButThis;
            return editor;
        }

        private void NewPresenter_CloseClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter presenter = sender as ISQLEditorPresenter;
            if (presenter != null)
            {
                // Close raises the editor's Closing event, so the unsaved-changes prompt still
                // applies.
                presenter.Close();
            }
        }

        private void NewPresenter_CloseAllButThis(object sender, EventArgs e)
        {
            // The editors are copied into a queue first, because each Close can remove an editor
            // from _Presenters and would break a live enumeration of that list.
            Queue<ISQLEditorPresenter> queue = new Queue<ISQLEditorPresenter>(GetSQLEditors());
            while (queue.Count > 0)
            {
                ISQLEditorPresenter presenter = queue.Dequeue();
                if (!presenter.Equals(sender))
                {
                    presenter.Close();
                }
            }
        }

        private void MenuPresenter_NewClicked(object sender, EventArgs e)
        {
            ISQLEditorPresenter editor = NewSQLPresenter();
            // The new name is chosen by the proxy with the currently open tab names passed in, so
            // an unsaved tab's name is not handed out again.
            editor.Title = _DatabaseProxy.GetNextNewName(_View.OpenTabNames);
            _View.AddView(editor.View);
        }

        private void QueryPresenter_NodeDoubleClicked(object sender, TreeViewNodeDoubleClickedArgs e)
        {
            try
            {
                doubleClickRunInProgress = true;

                // Only top-level nodes are queries; for deeper nodes the method returns and the
                // finally block still clears the flag.
                if (e.Node.Parent.Parent != null)
                {
                    return;
                }

                // The action matches the default context menu item set in SetDefaultQueryItem.
                if (Settings.Default.DoubleClickQueriesToOpen)
                {
                    this.OpenQuery(e.Node.ToString());
                }
                else
                {
                    RunQueries(new string[] { e.Node.ToString() });
                }
                e.Handled = true;
            }
            finally
            {
                doubleClickRunInProgress = false;
            }
        }

        public bool ModifiedQueriesExist
        {
            // True as soon as one open editor is modified; false when no editor is open.
            get
            {
                foreach (ISQLEditorPresenter presenter in GetSQLEditors())
                {
                    if (presenter.IsModified)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private IEnumerable<ISQLEditorPresenter> GetSQLEditors()
        {
            // Evaluated lazily, so each call reflects the list as it is when enumerated.
            return _Presenters.Where(i => i is ISQLEditorPresenter).Cast<ISQLEditorPresenter>();
        }

        /// <summary>
        /// Status messages go to the status window, except SaveError messages when
        /// ShowSaveErrorsInMessageBox is set. Those are formatted here with args and shown in a
        /// message box instead.
        /// </summary>
        public void ShowStatusMessage(StatusMessageType messageType, string message, params string[] args)
        {
            if (messageType == StatusMessageType.SaveError && Settings.Default.ShowSaveErrorsInMessageBox)
            {
                _NotificationPresenter.UserNotification(_View, StatusMessageType.Error, string.Format(message, args), Resources.SaveError, MessageBoxButtons.OK);
                return;
            }

            _StatusPresenter.ShowStatusMessage(messageType, message, args);
            if (Settings.Default.ShowResultsInGrid)
            {
                // When results go to the grid, error messages also bring the status window to the
                // front.
                if (messageType == StatusMessageType.Error || messageType == StatusMessageType.SaveError)
                {
                    _StatusPresenter.Activate();
                }
            }
        }

        public void SetDatabase(object database)
        {
            _DatabaseProxy.SetDatabase(database);
        }

        private bool QueryAlreadyOpen(string QueryName)
        {
            // Compares against the view's open tab names rather than the presenter list, so it
            // sees tabs by title only.
            return _View.OpenTabNames.Contains(QueryName);
        }

        /// <summary>
        /// Returns true when the query was saved, or when the name is null and nothing was done. It
        /// returns false on blank or oversized SQL, a cancelled or colliding name dialog, or a COM
        /// error. For example, with MaximumQuerySize 1000, SQL of 1200 characters is refused with a
        /// SaveError naming both sizes.
        /// </summary>
        private bool SaveQuery(string queryName)
        {
            string newName = queryName;
            if (queryName != null)
            {
                ISQLEditorPresenter presenter = GetEditorPresenterByName(queryName);
                if (String.IsNullOrWhiteSpace(presenter.SQL))
                {
                    ShowStatusMessage(StatusMessageType.SaveError, Resources.BlankQueryError, queryName);
                    return false;
                }
                if (presenter.SQL.Length > Settings.Default.MaximumQuerySize)
                {
                    ShowStatusMessage(StatusMessageType.SaveError, string.Format(Resources.QueryTooLong, queryName, presenter.SQL.Length, Settings.Default.MaximumQuerySize), queryName);
                    return false;
                }
                try
                {
                    // An existing query is overwritten in place. A query not yet in the database
                    // first asks for a name in the dialog.
                    if (_DatabaseProxy.QueryExists(queryName))
                    {
                        _DatabaseProxy.SavePatchedSQL(queryName, presenter.SQL, (QueryPropertyValues)presenter.QueryProperties);
                        presenter.IsModified = false;
                    }
                    else
                    {
                        _QueryNameDialogPresenter.Title = string.Format(Resources.SaveQueryAs, queryName);
                        _QueryNameDialogPresenter.QueryName = queryName;
                        if (_QueryNameDialogPresenter.ShowDialog(this) == DialogResult.OK)
                        {
                            newName = _QueryNameDialogPresenter.QueryName;
                            if (_DatabaseProxy.QueryExists(newName))
                            {
                                ShowStatusMessage(StatusMessageType.SaveError, Resources.QueryNameAlreadyExists, newName);
                                return false;
                            }

                            // The editor title is changed to the chosen name before saving, so
                            // later lookups by title find this editor under its new name.
                            presenter.Title = _QueryNameDialogPresenter.QueryName;
                            _DatabaseProxy.SavePatchedSQL(_QueryNameDialogPresenter.QueryName, presenter.SQL, (QueryPropertyValues)presenter.QueryProperties);
                            presenter.IsModified = false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // newName is the original name for an existing query and the dialog name for a
                    // new one.
                    ShowStatusMessage(StatusMessageType.Information, Resources.QuerySaved, newName);
                }
                catch (System.Runtime.InteropServices.COMException exception)
                {
                    ShowStatusMessage(StatusMessageType.SaveError, exception.GetBaseException().Message);
                    return false;
                }
            }
            return true;
        }

        private string MakeQueryList(string[] QueryNames)
        {
            // The first ten names are joined with line breaks. For 13 names, ten are listed and
            // PlusNMore is formatted with 3 on a line after them.
            string outString = string.Join("\r\n", QueryNames.Take(10).ToArray());
            if (QueryNames.Length > 10)
            {
                outString += string.Format("\r\n{0}\r\n", string.Format(Resources.PlusNMore, QueryNames.Length - 10));
            }
            return outString;
        }

        /// <summary>
        /// Several queries need a confirmation first. Each query is run in its open editor if one
        /// exists, otherwise directly from the database with empty SQL.
        /// </summary>
        public void RunQueries(string[] selectedQueries)
        {
            if (selectedQueries.Length > 1)
            {
                string Prompt = string.Format(Resources.AreYouSureRun, MakeQueryList(selectedQueries));
                if (_NotificationPresenter.UserNotification(_View, StatusMessageType.Warning, Prompt, Resources.AreYouSureTitle, MessageBoxButtons.YesNo) != DialogLibrary.NotificationDialogResult.Yes)
                {
                    return;
                }
            }

            int queries = selectedQueries.Length;
            bool continueRunning = true;
            bool result = false;

            foreach (string queryName in selectedQueries)
            {
                // result is true when a run failed, since both calls return true on success and
                // are negated.
                result = false;
                if (!continueRunning)
                {
                    break;
                }
                if (_View.ActivateEditorWindow(queryName))
                {
                    result = !RunAlreadyOpenedQuery(queryName);
                }
                else
                {
                    result = !RunQuery(queryName, string.Empty, false);
                }

                // Don't let one bad query prevent the rest from running
                if (!result)
                {
                    ShowStatusMessage(StatusMessageType.Information, Resources.QueryRun, queryName);
                }
                else if (queries > 1)
                {
                    string Prompt = Resources.ErrorWhileRunning;
                    var DialogResult = _NotificationPresenter.UserNotification(_View, StatusMessageType.Warning, Prompt, Resources.AreYouSureTitle, MessageBoxButtons.YesNo);

                    if (DialogResult == DialogLibrary.NotificationDialogResult.Yes)
                    {
                        continueRunning = false;
                    }
                }

                queries--;
            }
        }

        /// <summary>
        /// A modified editor must be saved before running. AutoSaveQueriesBeforeRunning skips the
        /// question. A No answer or a failed save returns false, which RunQueries counts as a
        /// failure. COM errors are rethrown to the caller, while other exceptions are shown and
        /// return false.
        /// </summary>
        private bool RunAlreadyOpenedQuery(string queryName)
        {
            ISQLEditorPresenter editing = GetEditorPresenterByName(queryName);
            bool result = false;
            if (editing != null)
            {
                try
                {
                    if (editing.IsModified)
                    {
                        if (!Settings.Default.AutoSaveQueriesBeforeRunning && _NotificationPresenter.UserNotification(View, StatusMessageType.Question,
                                string.Format(Resources.SaveBeforeRunning, queryName),
                                Resources.SaveBeforeRunningTitle, MessageBoxButtons.YesNo) != DialogLibrary.NotificationDialogResult.Yes)
                        {
                            ShowStatusMessage(StatusMessageType.Information, Resources.QueryNotSaved);
                            return false;
                        }
                        if (!SaveQuery(queryName))
                        {
                            ShowStatusMessage(StatusMessageType.Information, Resources.QueryNotSaved);
                            return false;
                        }
                    }
                    // Title and IsModified are read after any save, so a name chosen in the save
                    // dialog and the cleared modified flag are what get passed on.
                    result = RunQuery(editing.Title, editing.SQL, editing.IsModified);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    ShowStatusMessage(StatusMessageType.Error, exception.GetBaseException().Message);
                    return false;
                }
                return result;
            }
            return false;
        }

        /// <summary>
        /// Returns false if running threw or if the view raised an ActiveX error report meanwhile.
        /// The handler is attached only for this run and removed in finally, so reports from other
        /// runs don't set this run's flag.
        /// </summary>
        private bool RunQuery(string queryName, string sql, bool isModified)
        {
            bool errorOccurred = false;

            // subscribe to exception handler
            EventHandler<ActiveXErrorReportEventArgs> handler = (object o, ActiveXErrorReportEventArgs e) =>
            {
                errorOccurred = true;
                ShowStatusMessage(StatusMessageType.Error, e.Message);
            };
            _View.ActiveXErrorReport += handler;

            try
            {
                _View.Cursor = Cursors.WaitCursor;
                // A NoRecordsException inside this call is reported there and not rethrown, so the
                // run still counts as successful here.
                RunQueryInGridOrAccess(queryName, sql, isModified);
            }
            catch
            {
                errorOccurred = true;
            }
            finally
            {
                _View.ActiveXErrorReport -= handler;
                _View.Cursor = Cursors.Default;
            }
            return !errorOccurred;
        }

        private void RunQueryInGridOrAccess(string queryName, string sql, bool isModified)
        {
            // The ShowResultsInGrid setting picks between loading the query into the results grid
            // and asking the view to run it with the given SQL and modified flag.
            if (Settings.Default.ShowResultsInGrid)
            {
                if (_DataGridResults != null)
                {
                    // The previous results table is disposed before a new one is loaded. The
                    // chained assignment below keeps the new table in the field so it can be
                    // disposed on the next run.
                    _DataGridResults.Dispose();
                }
                
                try 
                {
                    _ResultsPresenter.DataSource = _DataGridResults = _DatabaseProxy.CreateDataTableFromQuery(queryName);
                }
                catch (SoldaNor.Classes.NoRecordsException)
                {
                    ShowStatusMessage(StatusMessageType.Error, Resources.NoRecordsReturned, queryName);
                    return;
                }
                catch (Exception e)
                {
                    ShowStatusMessage(StatusMessageType.Error, Resources.GenericError, e.GetBaseException().Message);
                    // Other errors are reported here and rethrown, so RunQuery records the
                    // failure.
                    throw;
                }
                _ResultsPresenter.Visible = true;
                _ResultsPresenter.Activate();
            }
            else
            {
                _View.RunQuery(queryName, sql, isModified);
            }
        }

        private ISQLEditorPresenter GetEditorPresenterByName(string queryName)
        {
            // Matches on exact title; if two editors share a title the first one in the list is
            // returned.
            return GetSQLEditors().Where(presenter => presenter.Title == queryName).FirstOrDefault();
        }
        
        private void AddSystemWindowMenu(IPresenter systemWindowPresenter)
        {
            // Each system window gets a Window menu item keyed by its view text, with the check
            // mark showing whether it is visible.
            _MainMenuPresenter.AddWindowMenuItem(systemWindowPresenter.View.Text, SystemWindowEventHandler);
            _MainMenuPresenter.SetWindowItemChecked(systemWindowPresenter.View.Text, systemWindowPresenter.Visible);
        }
        
        private void SystemWindowClosing(object sender, ViewClosingEventArgs e)
        {
            // Closing a system window is cancelled and the window hidden instead, so it can be
            // shown again from the Window menu, which is unchecked to match.
            e.Cancel = true;
            (sender as IPresenter).Visible = false;
            _MainMenuPresenter.SetWindowItemChecked((sender as IPresenter).View.Text, false);
        }
        
        private void SystemWindowEventHandler(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem Sender = (ToolStripMenuItem)sender;
                string senderText = Sender.Text;
                // The presenter is found by matching the menu text to its view text. First throws
                // if no presenter's view has that text.
                IPresenter targetPresenter = _Presenters
                    .First(i => i.View.Text == senderText);
                // The check mark is toggled first and the window's visibility then follows it.
                Sender.Checked = !Sender.Checked;
                targetPresenter.Visible = Sender.Checked;
            }
        }
        
        private bool IsSystemPresenter(IPresenter presenter)
        {
            // A presenter counts as a system window when it implements ISystemPresenter; the same
            // test decides the Window menu entries and the close-to-hide behaviour.
            return presenter is ISystemPresenter;
        }
        
        #region Disposable pattern

        public void Dispose()
        {
            // The flag makes repeated calls harmless: the proxy and the view are disposed at most
            // once.
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_IsDisposed)
                {
                    if (_DatabaseProxy != null)
                    {
                        _DatabaseProxy.Dispose();
                    }
                    // The base view is disposed through IDisposable; the cast throws if the view
                    // does not implement it.
                    if (_BaseView != null)
                    {
                        ((IDisposable)_BaseView).Dispose();
                    }
                    _IsDisposed = true;
                }
            }
        }

        #endregion
    }
}
