/*
 * Hosts a COM-visible ActiveX user control that shows either a license activation panel or a
 * docking workspace of editor and tool windows. The constructor reads a license value from the
 * registry. With no value, or on a license error, only ActivationPanel is shown; otherwise
 * Initialize builds the dock panel, wires focus and validation events, and lets Ninject call
 * PresenterInjection. AddView places views in the workspace according to their interfaces, and the
 * window layout is saved to and restored from an XML setting. Objects to release are pushed onto
 * _Disposables and popped in reverse order by InternalCleanupAddin, which CleanupAddIn or Dispose
 * reaches.
 */
using SoldaNor.Interfaces;
using SoldaNor.Forms;
using SoldaNor.Docking;
using Ninject;
using SoldaNor.EventClasses;
using Ninject.Parameters;
using Ninject.Syntax;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using ScintillaNET;
using System.IO;
using System.Reflection;
using SoldaNor.Helpers;
using SoldaNor.Windows_API;
using System.Text;
using SoldaNor.Properties;
using Rhino.Licensing;
using SoldaNor.AppStatusEnums;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;
using System.Threading;


namespace SoldaNor
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented interfaces to COM clients, and
    /// ComSourceInterfaces lets COM clients receive this class's events through IEditorEvents2.
    /// </summary>
    [ComVisible(true), Guid("C60E14E4-ED68-4EE2-9D85-80E3CD86A6A0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IEditorEvents2))]
    public class Editor2 : UserControl, IEditor2, IEditor2View, IView
    {
        /// <summary>
        /// Set by CleanupAddIn before it tears anything down, so that a later WM_DESTROY in WndProc
        /// does not start a second Dispose.
        /// </summary>
        bool _UserClosingAddin;

        /// <summary>
        /// Set only by PresenterInjection, which means it is set only after Initialize runs. On the
        /// activation-panel path it stays null, so InitializeAddIn does nothing there.
        /// </summary>
        IEditor2Presenter _Presenter;
        /// <summary>
        /// Callback handed to DockPanel.LoadFromXml; it maps each saved persist string back to a
        /// tracked window through GetContentFromPersistString.
        /// </summary>
        DeserializeDockContent _DeserializedDockContent;

        /// <summary>
        /// Every window added through AddToolWindow or OpenEditor goes here. Layout save and
        /// restore, tab titles and dock-state hiding all iterate this list.
        /// </summary>
        List<IDockView> _ToolWindows = new List<IDockView>();
        List<IView> _SubViews = new List<IView>();
        /// <summary>
        /// Released last-in first-out by InternalCleanupAddin, so the NinjectKernel pushed first in
        /// Initialize is disposed after everything it helped create.
        /// </summary>
        Stack<IDisposable> _Disposables = new Stack<IDisposable>();

        /// <summary>
        /// Parameterless and simple-signature delegates back the public events, so COM clients can
        /// sink them through IEditorEvents2.
        /// </summary>
        public delegate void ClickEventHandler();
        public delegate void DatabaseMissingDelegate();
        public delegate void LicenseInstalledDelegate();
        public delegate void OpenTableDelegate(string TableName);
        public delegate void RunButtonClickedDelegate(string QueryName, string SQL, bool IsModified);
        public delegate void SpecialKeyPressedDelegate(int keyCode);

        #region License
        /// <summary>
        /// Runs from the constructor before anything else. The license outcome decides whether the
        /// control ever gets its dock panel.
        /// </summary>
        private void InitializeLicense()
        {
            String LicenseValue = GetLicenseValue();
            CheckDisplayActivationPanel(LicenseValue);
        }

        private string GetLicenseValue()
        {
            return HelperMethods.GetRegistryValue("SoldaNor");
        }

        /// <summary>
        /// Only KeyNotFoundException, LicenseNotFoundException and RhinoLicensingException lead to
        /// the activation panel; any other exception is rethrown out of the constructor. An empty
        /// or null value skips validation and shows the panel at once.
        /// </summary>
        private void CheckDisplayActivationPanel(string License)
        {
            try
            {
                if (String.IsNullOrEmpty(License))
                    DisplayActivationPanel();
                else
                    CheckRegistryForLicense(License);
            }
            catch (Exception e)  //license errors
            {
                if (e is KeyNotFoundException || e is LicenseNotFoundException || e is RhinoLicensingException)
                    DisplayActivationPanel();
                else
                    throw;
            }
        }

        /// <summary>
        /// Initialize runs for any license that passes CheckForLicense. The InstallLicense button
        /// stays visible only when the license type is Trial; for every other type it is hidden.
        /// This relies on AddView having received the menu view during Initialize.
        /// </summary>
        private void CheckRegistryForLicense(string License)
        {
            bool LicenseValid = false;
            if (LicenseHelper.CheckForLicense(License) == LicenseType.Trial)
                LicenseValid = true;

            Initialize();

            if (!LicenseValid)
                _MainMenuView.SetButtonVisibility(InterfaceButton.InstallLicense, false);
        }

        /// <summary>
        /// Builds a minimal layout without InitializeComponent: no dock panel, just MainPanel
        /// holding the activation panel.
        /// </summary>
        private void DisplayActivationPanel()
        {
            // Created here because InitializeComponent never runs on this path, and Dispose still
            // disposes components.
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Editor2));
            MainPanel = new Panel();
            MainPanel.SuspendLayout();
            Controls.Add(MainPanel);

            // 
            // MainPanel
            // 
            this.MainPanel.Dock = DockStyle.Fill;
            ActivationPanel ActPanel = new ActivationPanel();
            // On this path the panel is the only entry on the disposal stack.
            _Disposables.Push(ActPanel);

            ActPanel.LicenseInstalled += new EventHandler(ActPanel_LicenseInstalled);

            MainPanel.Controls.Add(ActPanel);
            ActPanel.Dock = DockStyle.Fill;
            MainPanel.ResumeLayout(false);
            MainPanel.PerformLayout();
        }

        /// <summary>
        /// Raises the same LicenseInstalled event as the activation panel's callback, so a host can
        /// trigger it directly.
        /// </summary>
        public void CallLicenseInstalledInAccess()
        {
            if (LicenseInstalled != null)
            {
                LicenseInstalled();
            }
        }

        void ActPanel_LicenseInstalled(object sender, EventArgs e)
        {
            if (LicenseInstalled != null)
            {
                LicenseInstalled();
            }
        }

        public event LicenseInstalledDelegate LicenseInstalled;
        #endregion

        #region ActiveX Control

       
        /// <summary>
        /// Called by regasm during COM registration. The message goes to the console and the
        /// exception is rethrown, so registration fails instead of half-completing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]        
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            try
            {
                ActiveXCtrlHelper.RegasmRegisterControl(t);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Counterpart of Register, run by regasm /u.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComUnregisterFunction]
        public static void Unregister(Type t)
        {
            try
            {
                ActiveXCtrlHelper.RegasmUnregisterControl(t);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Child controls added later get the validation handler through ControlAddedHandler.
        /// Losing focus is passed to ActiveXCtrlHelper.HandleFocus.
        /// </summary>
        private void WireActiveXControl(UserControl Control)
        {
            Control.LostFocus += new EventHandler(LostFocusHandler);
            Control.ControlAdded += new ControlEventHandler(ControlAddedHandler);
        }

        private void ControlAddedHandler(object sender, ControlEventArgs e)
        {
            ActiveXCtrlHelper.WireUpHandlers(e.Control, this.ValidationHandler);
        }

        /// <summary>
        /// Mirrors the Leave/Validating/Validated sequence a hosted ActiveX control does not get on
        /// its own. It does nothing while focus is still inside the control. A cancelled Validating
        /// returns focus to the active child and skips Validated.
        /// </summary>
        internal void ValidationHandler(object sender, EventArgs e)
        {
            if (ContainsFocus)
            {
                return;
            }

            OnLeave(e);

            if (CausesValidation)
            {
                CancelEventArgs ce = new CancelEventArgs();
                OnValidating(ce);
                if (ce.Cancel && ActiveControl != null)
                {
                    ActiveControl.Focus();
                    return;
                }

                OnValidated(e);
            }
        }

        /// <summary>
        /// Raises Enter when the window gets focus, and also when a child is clicked with the left
        /// or right button while focus is outside. On destroy it disposes itself, unless
        /// CleanupAddIn already ran or disposal is under way. The message always reaches
        /// base.WndProc afterward.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x07) // WM_SETFOCUS
            {
                OnEnter(EventArgs.Empty);
            }
            else if (m.Msg == 0x210) // WM_PARENTNOTIFY
            {
                if (m.WParam.ToInt32() == 0x201 || m.WParam.ToInt32() == 0x204) // WM_LBUTTONDOWN/WM_RBUTTONDOWN
                {
                    if (!ContainsFocus)
                    {
                        OnEnter(EventArgs.Empty);
                    }
                }
            }
            else if (m.Msg == 0x02 && !UserClosingAddin && !Disposing)
            {
                //WM_DESTROY
                Dispose();
            }

            base.WndProc(ref m);
        }

        private void LostFocusHandler(object sender, EventArgs e)
        {
            ActiveXCtrlHelper.HandleFocus(this);
        }

        public event RunButtonClickedDelegate RunButtonClicked;
        public event DatabaseMissingDelegate DatabaseMissing;
        public event OpenTableDelegate OpenTable;
        public new event ClickEventHandler Click;

        public event SpecialKeyPressedDelegate SpecialKeyPressed;

        public string AskCloseWithoutSaving { get { return Properties.Resources.AskCloseWithoutSaving; } }
        public string SaveBeforeRunning { get { return Properties.Resources.SaveBeforeRunning; } }
        public string CouldntSave { get { return Properties.Resources.CouldntSave; } }
        public string MSAccessAttentionString { get { return Properties.Resources.MSAccessAttentionString; } }
        public string ApplicationTitle { get { return Properties.Resources.ApplicationTitle; } }

        /// <summary>
        /// Caps each dimension at 31680 before converting, so 40000 becomes 31680 while 500 passes
        /// through. The values go to the ControlWidth and ControlHeight setters, which treat them
        /// as twips.
        /// </summary>
        public void ResizeControl(int Width, int Height)
        {
            if (Width > 31680)
                Width = 31680;

            if (Height > 31680)
                Height = 31680;

            ControlWidth = Width;
            ControlHeight = Height;
        }

        /// <summary>
        /// Subscribers may set IsOkToClose on the shared args; the value left after every handler
        /// has run is returned.
        /// </summary>
        public bool OkayToClose()
        {
            OkToCloseEventArgs eventArgs = new OkToCloseEventArgs();
            OnOkToClose(eventArgs);
            return eventArgs.IsOkToClose;
        }

        public void ReportError(string text)
        {
            ActiveXErrorReportEventArgs args = new ActiveXErrorReportEventArgs(StatusMessageType.Error, text);
            OnActiveXErrorReport(args);
        }

        /// <summary>
        /// The order matters. The flag is set first so WM_DESTROY will not re-enter Dispose.
        /// Listeners then get BeforeApplicationClose and ViewClosing, with CloseReason.None and no
        /// cancel, while everything still exists. Only after that does InternalCleanupAddin dispose
        /// the stack.
        /// </summary>
        public void CleanupAddIn()
        {
            _UserClosingAddin = true;
            if (_AppStatus != null) _AppStatus.Status = AppStatusEnum.Closing;
            OnBeforeApplicationClose(EventArgs.Empty);
            ViewClosingEventArgs e = new ViewClosingEventArgs(CloseReason.None, false);
            OnViewClosing(e);
            InternalCleanupAddin();
        }

        /// <summary>
        /// Ignored when no presenter was injected, as on the activation-panel path.
        /// </summary>
        public void InitializeAddIn(object database)
        {
            if (_Presenter != null)
            {
                _Presenter.SetDatabase(database);
            }
        }

        public event EventHandler<ActiveViewEventArgs> ActiveItemChanged;
        protected void OnActiveItemChanged(ActiveViewEventArgs args)
        {
            if (ActiveItemChanged != null)
            {
                ActiveItemChanged(this, args);
            }
        }

        public event EventHandler<ViewClosingEventArgs> ViewClosing;
        protected void OnViewClosing(ViewClosingEventArgs args)
        {
            if (ViewClosing != null)
            {
                ViewClosing(this, args);
            }
        }

        /// <summary>
        /// Raises SpecialKeyPressed with the given key code; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void SpecialKeyPressedEvent(int keyCode)
        {
            if (SpecialKeyPressed != null)
                SpecialKeyPressed(keyCode);
        }

        public event EventHandler<OkToCloseEventArgs> OkToClose;
        protected void OnOkToClose(OkToCloseEventArgs args)
        {
            if (OkToClose != null)
            {
                OkToClose(this, args);
            }
        }

        public event EventHandler<EventArgs> BeforeApplicationClose;
        protected void OnBeforeApplicationClose(EventArgs args)
        {
            if (BeforeApplicationClose != null)
            {
                BeforeApplicationClose(this, args);
            }
        }

        public event EventHandler<ActiveXErrorReportEventArgs> ActiveXErrorReport;
        protected void OnActiveXErrorReport(ActiveXErrorReportEventArgs args)
        {
            if (ActiveXErrorReport != null)
            {
                ActiveXErrorReport(this, args);
            }
        }

        public event EventHandler<ErrorReportEventArgs> ErrorReport;
        protected void OnErrorReport(ErrorReportEventArgs args)
        {
            if (ErrorReport != null)
            {
                ErrorReport(this, args);
            }
        }
        #endregion
        #region Ninject
        /// <summary>
        /// Runs once per AppDomain before the first instance. It turns on DPI awareness and visual
        /// styles, and installs the plugin assembly resolver for both normal and reflection-only
        /// loads.
        /// </summary>
        static Editor2()
        {
            NativeMethods.SetProcessDPIAware();
            Application.EnableVisualStyles();
            AppDomain.CurrentDomain.AssemblyResolve += PluginHelper.PluginAssemblyResolver;
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += PluginHelper.PluginAssemblyResolver;
        }

        public Editor2()
        {
            InitializeLicense();
        }

        /// <summary>
        /// Called only for a license that passes CheckForLicense. The crash handlers go in first
        /// and the Ninject kernel is pushed first so that it is disposed last. InitializeComponent
        /// must precede every line that touches MainDockPanel or MainPanel. Inject then calls
        /// PresenterInjection, which needs the dock panel to exist already.
        /// </summary>
        private void Initialize()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            _Disposables.Push(new NinjectKernel());

            InitializeComponent();

            PatchController.EnableActiveXFix = true;

            _DeserializedDockContent = new DeserializeDockContent(GetContentFromPersistString);

            MainDockPanel.Theme.Extender.FloatWindowFactory = new CustomFloatWindowFactory();

            base.Click += Editor2_Click;
            SetActiveXSize();
            WireActiveXControl(this);
            OnCreateControl();

            MainDockPanel.ActiveContentChanged += new EventHandler(MainDockPanel_ActiveWindowChanged);
            // Under Mono the dock panel tracks no active content, and a content form gets no Enter
            // when the focus moves into it, so any of its controls getting the focus stands in for
            // ActiveContentChanged.
            MainDockPanel.ContentAdded += (s, e) => WireGotFocus((Control)e.Content);

            // Ninject calls the [Inject]-marked PresenterInjection on this existing instance.
            NinjectKernel.Instance.Inject(this);

            StartUpdateCheck();
        }

        /// <summary>
        /// Handles both ActiveContentChanged and GotFocus from any wired control. Content that is
        /// not an IDockView raises nothing.
        /// </summary>
        void MainDockPanel_ActiveWindowChanged(object sender, EventArgs e)
        {
            IDockView i = GetActiveWindow() as IDockView;
            if (i == null)
            {
                return;
            }

            OnActiveItemChanged(new ActiveViewEventArgs(i));
        }

        /// <summary>
        /// Recursive: it hooks the control, every existing descendant, and any control added later
        /// at any depth.
        /// </summary>
        private void WireGotFocus(Control control)
        {
            control.GotFocus += MainDockPanel_ActiveWindowChanged;
            control.ControlAdded += (s, e) => WireGotFocus(e.Control);
            foreach (Control child in control.Controls)
                WireGotFocus(child);
        }

        /// <summary>
        /// The updater is always pushed for disposal, even when the automatic-check setting leaves
        /// its loop unstarted.
        /// </summary>
        private void StartUpdateCheck()
        {
            AppLimit.NetSparkle.Sparkle Updater = new AppLimit.NetSparkle.Sparkle(HelperMethods.UpdateURL, Assembly.GetExecutingAssembly().Location);
            Updater.TrustEverySSLConnection = false;

            if (Settings.Default.AutomaticallyCheckForUpdates)
                Updater.StartLoop(true,false);

            _Disposables.Push(Updater);
        }

        /// <summary>
        /// Handler for UI-thread exceptions. It forwards the base exception's message through
        /// ErrorReport and falls back to a message box only when no handler is attached.
        /// </summary>
        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ErrorReportEventArgs args = new ErrorReportEventArgs(StatusMessageType.Error, String.Format(Resources.UnhandledException, e.Exception.GetBaseException().Message));
            OnErrorReport(args);
            if (ErrorReport == null)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Same reporting for exceptions from any thread of the AppDomain.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ErrorReportEventArgs args = new ErrorReportEventArgs(StatusMessageType.Error, String.Format(Resources.UnhandledException, ((Exception)e.ExceptionObject).GetBaseException().Message));
            OnErrorReport(args);
            if (ErrorReport == null)
            {
                MessageBox.Show(e.ToString());
            }
        }

        public bool UserClosingAddin
        {
            get { return _UserClosingAddin; }
        }

        /// <summary>
        /// A lazy iterator over _ToolWindows that yields only SQL editor titles, evaluated again on
        /// each enumeration.
        /// </summary>
        public IEnumerable<string> OpenTabNames
        {
            get
            {
                foreach (IDockView _ToolWindow in _ToolWindows)
                {
                    if (_ToolWindow is ISQLEditorView)
                        yield return ((ISQLEditorView)_ToolWindow).Title;
                }
            }
        }
        #endregion

        /// <summary>
        /// Init(this) is called before the presenter is pushed, and the presenter is pushed before
        /// the dialog, so cleanup disposes the dialog first.
        /// </summary>
        [Inject]
        public void PresenterInjection(IEditor2Presenter presenter, FindReplaceDialog findReplace, IAppStatus appStatus)
        {
            _Presenter = presenter;
            _Presenter.Init(this);
            _Disposables.Push(_Presenter);
            _AppStatus = appStatus;

            _ReplaceDialog = findReplace;
            _Disposables.Push(_ReplaceDialog);
        }

        public void RunQuery(string QueryName, string SQL, bool IsModified)
        {
            if (RunButtonClicked != null) RunButtonClicked(QueryName, SQL, IsModified);
        }

        /// <summary>
        /// Matches on exact title among all dock contents, including hidden ones. With duplicate
        /// titles the first one wins; with none it returns null.
        /// </summary>
        private ISQLEditorView GetExistingEditorWindow(string name)
        {
            return MainDockPanel.Contents.Where(i => i is ISQLEditorView).Where(i => ((ISQLEditorView)i).Title == name).FirstOrDefault() as ISQLEditorView;
        }

        public void Activate()
        {
            ParentForm?.Activate();
        }

        /// <summary>
        /// SQL editors are shown as documents and tracked, but are not pushed for disposal. Every
        /// other view is pushed. System windows get the dock panel assigned without being shown,
        /// and the menu view is docked at the top. Any other kind of view is only pushed.
        /// </summary>
        public void AddView(IView view)
        {
            if (view is ISQLEditorView)
            {
                OpenEditor((IDockView)view);
                return;
            }

            _Disposables.Push(view);

            if (view is ISystemWindow)
            {
                AddToolWindow((IDockView)view);
                return;
            }

            if (view is IMainMenuView)
            {
                AddMenuView((IMainMenuView)view);
                return;
            }
        }

        /// <summary>
        /// Only SQL editors leave _ToolWindows; system windows stay tracked for the life of the
        /// control.
        /// </summary>
        public void RemoveView(IView view)
        {
            if (view is ISQLEditorView)
                _ToolWindows.Remove((IDockView)view);
        }

        /// <summary>
        /// Set by AddMenuView; CheckRegistryForLicense reads it after Initialize.
        /// </summary>
        private IMainMenuView _MainMenuView;
        private void AddMenuView(IMainMenuView view)
        {
            _MainMenuView = view;
            MainPanel.Controls.Add((Control)_MainMenuView);
            _MainMenuView.Dock = DockStyle.Top;
        }

        private void AddToolWindow(IDockView window)
        {
            _ToolWindows.Add(window);
            window.DockPanel = MainDockPanel;
        }

        private void OpenEditor(IDockView view)
        {
            view.Show(MainDockPanel, DockState.Document);
            _ToolWindows.Add(view);
        }

        public bool EditorWindowExists(string title)
        {
            var existingwindow = GetExistingEditorWindow(title);

            return existingwindow != null;
        }

        /// <summary>
        /// Returns false without side effects when no editor has the title; otherwise it activates
        /// the window and puts focus in its editor.
        /// </summary>
        public bool ActivateEditorWindow(string title)
        {
            var existingwindow = GetExistingEditorWindow(title);

            if (existingwindow != null)
            {
                existingwindow.Activate();
                existingwindow.Editor.Focus();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Falls back to the first content whose form contains focus; the result is null if none
        /// does.
        /// </summary>
        public IView GetActiveWindow()
        {
            // Under Mono the dock panel's ActiveContent stays null; the content holding the focus
            // is the active one, as the dock panel finds it elsewhere.
            return (IView)(MainDockPanel.ActiveContent ?? MainDockPanel.Contents.FirstOrDefault(c => c.DockHandler.Form.ContainsFocus));
        }

        private void Editor2_Click(object sender, EventArgs e)
        {
            if (Click != null) Click();
        }

        /// <summary>
        /// Hides every tracked window, then shows each with default docking. A window can be pushed
        /// again here, and the cleanup loop's catch absorbs a repeated Dispose.
        /// </summary>
        private void DockToolWindows()
        {
            CloseToolWindows();

            foreach (IDockView w in _ToolWindows)
            {
                w.Show(MainDockPanel);
                _Disposables.Push(w);
            }
        }

        /// <summary>
        /// Starts both the control and MainPanel at 31680 pixels with all four anchors set.
        /// ResizeControl later sets MainPanel's real size through the twips setters.
        /// </summary>
        private void SetActiveXSize()
        {
            MainPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right;
            MainPanel.AutoSize = false;
            AutoSize = false;
            MainPanel.Width = 31680;
            MainPanel.Height = 31680;
            Width = 31680;
            Height = 31680;
        }

        /// <summary>
        /// The getter converts the control's own pixel width to twips and narrows the result to
        /// short. The setter converts twips to pixels and resizes only MainPanel. Reading Handle
        /// creates the window handle if it does not exist yet.
        /// </summary>
        public int ControlWidth
        {
            get { using (Graphics g = Graphics.FromHwnd(Handle)) return (short)HelperMethods.ConvertPixelsToTwips(g, Width, HelperMethods.TwipsToPixelsDirection.Horizontal); }
            set
            {
                int pixelsWidth;
                using (Graphics g = Graphics.FromHwnd(Handle)) pixelsWidth = HelperMethods.ConvertTwipsToPixels(g, value, HelperMethods.TwipsToPixelsDirection.Horizontal);
                MainPanel.Width = pixelsWidth;
            }
        }

        /// <summary>
        /// Same conversions on the vertical axis; the setter likewise resizes only MainPanel.
        /// </summary>
        public int ControlHeight
        {
            get { using (Graphics g = Graphics.FromHwnd(Handle)) return (short)HelperMethods.ConvertPixelsToTwips(g, Height, HelperMethods.TwipsToPixelsDirection.Vertical); }
            set
            {
                int pixelsHeight;
                using (Graphics g = Graphics.FromHwnd(Handle)) pixelsHeight = HelperMethods.ConvertTwipsToPixels(g, value, HelperMethods.TwipsToPixelsDirection.Vertical);
                MainPanel.Height = pixelsHeight;
            }
        }

        /// <summary>
        /// Tree views are keyed by full type name plus "|" plus Text, so a tree window of type
        /// X.Tree titled Queries matches "X.Tree|Queries". Other windows match on the type name
        /// alone. When nothing matches it returns null, leaving that saved entry without a window.
        /// </summary>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            foreach (IDockView w in _ToolWindows)
            {
                string s;
                if (typeof(ITreeView).IsAssignableFrom(w.GetType()))
                {
                    s = string.Format("{0}|{1}", w.GetType().ToString(), w.Text);
                }
                else
                    s = w.GetType().ToString();

                if (persistString == s)
                    return w;
            }

            return null;
        }

        public void NotifyDatabaseMissing()
        {
            if (DatabaseMissing != null)
                DatabaseMissing();
        }

        public void DoOpenTable(string tableName)
        {
            if (OpenTable != null)
                OpenTable(tableName);
        }

        /// <summary>
        /// By default it only detaches each window from the dock panel. onlyEditorWindows skips
        /// system windows, and onlyHide false also closes each detached window.
        /// </summary>
        void CloseToolWindows(bool onlyEditorWindows = false, bool onlyHide = true)
        {
            foreach (DockContent w in _ToolWindows)
            {
                if (onlyEditorWindows)
                {
                    if (w is ISystemWindow)
                        continue;
                }

                w.DockPanel = null;
                if (!onlyHide)
                {
                    w.Close();
                }
            }
        }

        /// <summary>
        /// Hides everything, then loads the saved XML encoded as UTF-16. If that yields no panes,
        /// the setting's default XML is loaded instead. Any exception falls back to docking every
        /// tracked window with default placement. Layout resumes in every case.
        /// </summary>
        public void DeserializeDockState()
        {
            try
            {
                MainDockPanel.SuspendLayout();
                CloseToolWindows();

                using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(Settings.Default.DockContentXML)))
                {
                    MainDockPanel.LoadFromXml(stream, _DeserializedDockContent);
                }

                if (MainDockPanel.Panes.Count == 0)
                {
                    using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes((string)Settings.Default.Properties["DockContentXML"].DefaultValue)))
                    {
                        MainDockPanel.LoadFromXml(stream, _DeserializedDockContent);
                    }
                }
            }
            catch (Exception)
            {
                CloseToolWindows();
                DockToolWindows();
            }
            finally
            {
                MainDockPanel.ResumeLayout();
            }
        }

        /// <summary>
        /// Editor windows are closed before saving, so the saved layout holds only system windows.
        /// The XML is written as UTF-16 and read back into the string setting.
        /// </summary>
        public void SerializeDockState()
        {
            CloseToolWindows(true, false);

            using (MemoryStream stream = new MemoryStream())
            {
                MainDockPanel.SaveAsXml(stream, Encoding.Unicode);
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    Settings.Default.DockContentXML = reader.ReadToEnd();
                    Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Steps forward by 1, or backward by Count-1 modulo Count, skipping hidden contents. For
        /// example, with 4 contents and the active one at index 1, going backward gives (1+3)%4 =
        /// 0. It returns null if no content is active or the walk wraps back to the start.
        /// </summary>
        private IDockContent GetNextDocument(bool forward = true)
        {
            int increment = forward ? 1 : MainDockPanel.Contents.Count -1;
            
            for (int i = 0; i < MainDockPanel.Contents.Count; i++)
            {

                DockContent o = (DockContent)MainDockPanel.Contents[i];
                if (o == GetActiveWindow())
                {
                    int newIndex = i;
                    do
                    {
                        newIndex = (newIndex + increment) % MainDockPanel.Contents.Count;
                        o = (DockContent)MainDockPanel.Contents[newIndex];
                        if (newIndex == i)
                            return null;

                    } while (o.IsHidden);
                    return o;
                }
            }

            return null;
        }

        /// <summary>
        /// Ctrl+Tab cycles forward and Ctrl+Shift+Tab cycles backward. Returning true consumes the
        /// key; all other keys, and cases with no next document, go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == NativeMethods.WM_KEYDOWN)
            {
                IDockContent nextContent=null;

                if (keyData == (Keys.Tab | Keys.Control))
                    nextContent = GetNextDocument();

                if (keyData == (Keys.Tab | Keys.Shift | Keys.Control))
                    nextContent = GetNextDocument(false);

                if (nextContent != null)
                {
                    nextContent.DockHandler.Activate();
                    // Activate moves no focus under Mono, so the next switch starts from here.
                    nextContent.DockHandler.Form.SelectNextControl(null, true, true, true, false);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private FindReplaceDialog _ReplaceDialog;

        /// <summary>
        /// Shared guard for InternalCleanupAddin and Dispose so the cleanup stack is unwound once.
        /// </summary>
        bool _IsDisposed;

        /// <summary>
        /// Saves settings before disposing anything. It pops until the stack is empty, skipping
        /// null entries and this control, and swallows each Dispose error so one failure does not
        /// stop the rest. It then unhooks the crash handlers and forces a collection and finalizer
        /// pass.
        /// </summary>
        private void InternalCleanupAddin()
        {
            if (!_IsDisposed)
            {
                _IsDisposed = true;

                Settings.Default.Save();
                while (_Disposables.Count > 0)
                {
                    IDisposable disposable = _Disposables.Pop();
                    try
                    {
                        if (disposable != null && !disposable.Equals(this))
                        {
                            disposable.Dispose();
                        }
                    }
                    catch
                    {
                        //It's likely that disposed or about to be disposed objects are being disposed again, just ignore this
                    }
                }

                AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
                Application.ThreadException -= Application_ThreadException;

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// When disposing is false, it skips components and the cleanup stack and only calls
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // After CleanupAddIn, a later Dispose call skips the cleanup it already did, but still
            // disposes the components and the control.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    InternalCleanupAddin();
                }

                base.Dispose(disposing);
                _IsDisposed = true;
            }
        }

        private System.ComponentModel.IContainer components;
        private Panel MainPanel;
        private TabPage tabPage2;
        private TabPage tabPage1;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private ImageList ImageList;

        /// <summary>
        /// Designer-style layout: MainDockPanel fills MainPanel, which fills the control, using the
        /// VS2015 light theme. Scaling is based on 96 DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.MainDockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.vS2015LightTheme = new WeifenLuo.WinFormsUI.Docking.VS2015LightTheme();
            this.QueriesMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.QMDesign = new System.Windows.Forms.ToolStripMenuItem();
            this.QMRun = new System.Windows.Forms.ToolStripMenuItem();
            this.QMRename = new System.Windows.Forms.ToolStripMenuItem();
            this.QMSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.QMDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.QMProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.TabContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TMRename = new System.Windows.Forms.ToolStripMenuItem();
            this.TMProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.TablesMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TMOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.NodeIcon = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.NodeTextBox = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.MainPanel.SuspendLayout();
            this.QueriesMenu.SuspendLayout();
            this.TabContextMenu.SuspendLayout();
            this.TablesMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImageList
            // 
            this.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(192, 73);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(192, 73);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new System.Drawing.Point(4, 23);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(192, 73);
            this.tabPage3.TabIndex = 1;
            this.tabPage3.Text = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Location = new System.Drawing.Point(4, 23);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(192, 73);
            this.tabPage4.TabIndex = 2;
            this.tabPage4.Text = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.LightGray;
            this.MainPanel.Controls.Add(this.MainDockPanel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(673, 400);
            this.MainPanel.TabIndex = 1;
            // 
            // MainDockPanel
            // 
            this.MainDockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainDockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.MainDockPanel.Location = new System.Drawing.Point(0, 0);
            this.MainDockPanel.Name = "MainDockPanel";
            this.MainDockPanel.Size = new System.Drawing.Size(673, 400);
            this.MainDockPanel.TabIndex = 1;
            this.MainDockPanel.Theme = this.vS2015LightTheme;
            // 
            // QueriesMenu
            // 
            this.QueriesMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.QueriesMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.QMDesign,
            this.QMRun,
            this.QMRename,
            this.QMSaveAs,
            this.QMDelete,
            this.QMProperties});
            this.QueriesMenu.Name = "QueriesMenu";
            this.QueriesMenu.Size = new System.Drawing.Size(198, 220);
            // 
            // QMDesign
            // 
            this.QMDesign.Name = "QMDesign";
            this.QMDesign.Size = new System.Drawing.Size(197, 36);
            this.QMDesign.Text = "Open";
            // 
            // QMRun
            // 
            this.QMRun.Name = "QMRun";
            this.QMRun.Size = new System.Drawing.Size(197, 36);
            this.QMRun.Text = "Run";
            // 
            // QMRename
            // 
            this.QMRename.Name = "QMRename";
            this.QMRename.Size = new System.Drawing.Size(197, 36);
            this.QMRename.Text = "Rename";
            // 
            // QMSaveAs
            // 
            this.QMSaveAs.Name = "QMSaveAs";
            this.QMSaveAs.Size = new System.Drawing.Size(197, 36);
            this.QMSaveAs.Text = "Save as...";
            // 
            // QMDelete
            // 
            this.QMDelete.Name = "QMDelete";
            this.QMDelete.Size = new System.Drawing.Size(197, 36);
            this.QMDelete.Text = "Delete";
            // 
            // QMProperties
            // 
            this.QMProperties.Name = "QMProperties";
            this.QMProperties.Size = new System.Drawing.Size(197, 36);
            this.QMProperties.Text = "Properties";
            // 
            // TabContextMenu
            // 
            this.TabContextMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.TabContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TMRename,
            this.TMProperties});
            this.TabContextMenu.Name = "TabContextMenu";
            this.TabContextMenu.Size = new System.Drawing.Size(198, 76);
            // 
            // TMRename
            // 
            this.TMRename.Name = "TMRename";
            this.TMRename.Size = new System.Drawing.Size(197, 36);
            this.TMRename.Text = "Rename";
            // 
            // TMProperties
            // 
            this.TMProperties.Name = "TMProperties";
            this.TMProperties.Size = new System.Drawing.Size(197, 36);
            this.TMProperties.Text = "Properties";
            // 
            // TablesMenu
            // 
            this.TablesMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.TablesMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TMOpen});
            this.TablesMenu.Name = "TablesMenu";
            this.TablesMenu.Size = new System.Drawing.Size(150, 40);
            // 
            // TMOpen
            // 
            this.TMOpen.Name = "TMOpen";
            this.TMOpen.Size = new System.Drawing.Size(149, 36);
            this.TMOpen.Text = "Open";
            // 
            // NodeIcon
            // 
            this.NodeIcon.DataPropertyName = "Image";
            this.NodeIcon.LeftMargin = 1;
            this.NodeIcon.ParentColumn = null;
            this.NodeIcon.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            // 
            // NodeTextBox
            // 
            this.NodeTextBox.DataPropertyName = "Text";
            this.NodeTextBox.IncrementalSearchEnabled = true;
            this.NodeTextBox.LeftMargin = 3;
            this.NodeTextBox.ParentColumn = null;
            // 
            // Editor2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.MainPanel);
            this.Name = "Editor2";
            this.Size = new System.Drawing.Size(673, 400);
            this.MainPanel.ResumeLayout(false);
            this.QueriesMenu.ResumeLayout(false);
            this.TabContextMenu.ResumeLayout(false);
            this.TablesMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Forwards IEditor2View subscriptions to the control's own VisibleChanged event.
        /// </summary>
        event EventHandler IEditor2View.VisibleChanged
        {
            add
            {
                base.VisibleChanged += value;
            }

            remove
            {
                base.VisibleChanged -= value;
            }
        }

        /// <summary>
        /// Explicit IView members read and write the underlying Control properties.
        /// </summary>
        bool IView.Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        Form IView.ParentForm
        {
            get
            {
                return base.ParentForm;
            }
        }

        private WeifenLuo.WinFormsUI.Docking.DockPanel MainDockPanel;
        private Aga.Controls.Tree.NodeControls.NodeIcon NodeIcon;
        private Aga.Controls.Tree.NodeControls.NodeTextBox NodeTextBox;

        private ContextMenuStrip QueriesMenu;
        private ToolStripMenuItem QMDesign;
        private ContextMenuStrip TabContextMenu;
        private ToolStripMenuItem TMRename;
        private ToolStripMenuItem QMRename;
        private ToolStripMenuItem QMDelete;
        private ToolStripMenuItem QMSaveAs;
        private ToolStripMenuItem QMProperties;
        private ToolStripMenuItem TMProperties;
        private ToolStripMenuItem QMRun;
        private ContextMenuStrip TablesMenu;


        private ToolStripMenuItem TMOpen;
        /// <summary>
        /// Set by PresenterInjection; CleanupAddIn checks for null because it stays unset on the
        /// activation-panel path.
        /// </summary>
        private IAppStatus _AppStatus;

        WeifenLuo.WinFormsUI.Docking.VS2015LightTheme vS2015LightTheme;
    }
}
