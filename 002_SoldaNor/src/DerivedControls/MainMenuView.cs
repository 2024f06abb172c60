/*
 * Provides the editor's toolbar as a user control and turns item clicks into events for whoever
 * presents it. Fixed buttons go through OnButtonPress, which raises MenuButtonClicked with an
 * InterfaceButton value, while plugin items added at run time raise PluginClicked with the plugin
 * read back from the item's Tag. The Word Wrap item is two-way bound to the LineWrappingMode
 * setting, converting between a checked state and the enum. Window items are added, read and
 * checked by name, and the runtime-created items and the binding are released in Dispose.
 */
namespace SoldaNor.DerivedControls
{
    using SoldaNor.EventClasses;
    using SoldaNor.Interfaces;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ScintillaNET;
    using SoldaNor.Properties;

    internal class MainMenuView : UserControl, IMainMenuView, IDisposable
    {
        /// <summary>
        /// Lookup used by SetButtonVisibility; it holds 11 entries, so Options, InstallLicense and
        /// Help have no entry and cannot be hidden through it.
        /// </summary>
        private Dictionary<InterfaceButton, ToolStripItem> _ButtonMap;
        /// <summary>
        /// Plugin menu items are created outside the designer's components container, so they are
        /// kept here and disposed explicitly in Dispose.
        /// </summary>
        private List<IDisposable> _Disposables = new List<IDisposable>();
        private Binding _WrapBinding;

        public MainMenuView()
        {
            // Must run first, because the binding and the button map below refer to the items it
            // creates.
            InitializeComponent();
            
            // Formatting is enabled so the Format and Parse handlers below convert between the
            // bool Checked property and the LineWrappingMode enum.
            _WrapBinding = new Binding("Checked", Settings.Default, nameof(Settings.Default.LineWrappingMode), true, DataSourceUpdateMode.OnPropertyChanged);
            // Any mode other than None shows as checked, so a setting of Word, or any other
            // non-None mode, displays a tick.
            _WrapBinding.Format += (s, e) => e.Value = (LineWrappingMode)e.Value != LineWrappingMode.None;
            // Checking always writes Word and unchecking writes None, so a different non-None mode
            // is replaced by Word after one uncheck and recheck.
            _WrapBinding.Parse += (s, e) => e.Value = (bool)e.Value ? LineWrappingMode.Word : LineWrappingMode.None;
            MMWordWrap.DataBindings.Add(_WrapBinding);
            // Sets the starting tick with the same rule the Format handler applies, so the item is
            // correct before the binding first formats.
            MMWordWrap.Checked = Settings.Default.LineWrappingMode != LineWrappingMode.None;

            Dock = DockStyle.Top;
            _ButtonMap = new Dictionary<InterfaceButton, ToolStripItem> {
                {InterfaceButton.Open, MMOpen },
                {InterfaceButton.Save, MMSave },
                {InterfaceButton.New, MMNew },
                {InterfaceButton.Find, MMFind },
                {InterfaceButton.FindReplace, MMFindReplace },
                {InterfaceButton.Undo, MMUndo },
                {InterfaceButton.Redo, MMRedo },
                {InterfaceButton.Run, MMRun },
                {InterfaceButton.Tools, MMTools },
                {InterfaceButton.Comment, MMComment },
                {InterfaceButton.Uncomment, MMUncomment }
            };
        }

        public IList Items => MainMenu.Items;

        #region Event Handlers

        public event EventHandler<ViewClosingEventArgs> ViewClosing;
        protected void OnViewClosing(ViewClosingEventArgs e)
        {
            ViewClosing?.Invoke(this, e);
        }

        /// <summary>
        /// Buttons without a map entry are silently ignored instead of throwing.
        /// </summary>
        public void SetButtonVisibility(InterfaceButton button, bool visible)
        {
            if (_ButtonMap.ContainsKey(button))
            {
                _ButtonMap[button].Visible = visible;
            }
        }

        /// <summary>
        /// The plugin is stored in Tag, so Plugin_Click can recover it without a separate lookup
        /// table.
        /// </summary>
        public void AddPluginMenuItem(IPlugin plugin)
        {
            var pluginItem = new ToolStripMenuItem();
            pluginItem.ShortcutKeys = plugin.ShortcutKeys;
            pluginItem.Text = plugin.Name;
            pluginItem.Tag = plugin;
            // Add to Tools dropdown just before the License menu item
            MMTools.DropDownItems.Insert(MMTools.DropDownItems.Count - 1, pluginItem);
            // Example: the Tools dropdown starts as Options(0), Windows(1), separator(2),
            // License(3); the first plugin goes in at 4-1=3, the second at 5-1=4, so plugins keep
            // their add order between the separator and License.
            pluginItem.Click += Plugin_Click;
            _Disposables.Add(pluginItem);
        }

        public void Activate()
        {
            ParentForm?.Activate();
        }

        private void Plugin_Click(object sender, EventArgs e)
        {
            // Only items created by AddPluginMenuItem use this handler, so the sender is one of
            // those items and its Tag holds an IPlugin.
            var args = new PluginClickedEventArgs((sender as ToolStripMenuItem).Tag as IPlugin);
            OnPluginClicked(args);
        }

        public event EventHandler<PluginClickedEventArgs> PluginClicked;
        protected void OnPluginClicked(PluginClickedEventArgs args)
        {
            PluginClicked?.Invoke(this, args);
        }

        public void AddWindowMenuItem(string menuItemText, EventHandler clickHandler)
        {
            // The item's Name is set to its text, so the Get and Set methods below look items up
            // by the same string that was shown; two items added with the same text share a Name,
            // and a lookup by that name finds just one of them.
            var item = MMWindows.DropDownItems.Add(menuItemText, null, clickHandler);
            item.Name = menuItemText;
        }

        /// <summary>
        /// Throws IndexOutOfRangeException for an unknown name, whereas SetWindowItemChecked
        /// ignores one.
        /// </summary>
        public bool GetWindowItemChecked(string menuItemName)
        {
            if (MMWindows.DropDownItems.ContainsKey(menuItemName))
            {
                return (MMWindows.DropDownItems[menuItemName] as ToolStripMenuItem).Checked;
            }
            else
            {
                throw new IndexOutOfRangeException("No index: " + menuItemName);
            }
        }

        public void SetWindowItemChecked(string menuItemName, bool value)
        {
            if (MMWindows.DropDownItems.ContainsKey(menuItemName))
            {
                (MMWindows.DropDownItems[menuItemName] as ToolStripMenuItem).Checked = value;
            }
        }

        #endregion

        /// <summary>
        /// Single funnel for every fixed toolbar button, so subscribers tell buttons apart only by
        /// the InterfaceButton carried in the args.
        /// </summary>
        protected void OnButtonPress(InterfaceButton buttonClicked)
        {
            MainMenuButtonClickedArgs args = new MainMenuButtonClickedArgs(buttonClicked);
            MenuButtonClicked?.Invoke(this, args);
        }
        public event EventHandler<MainMenuButtonClickedArgs> MenuButtonClicked;

        private void MMOpen_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Open);
        }

        private void MMSave_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Save);
        }

        private void MMNew_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.New);
        }

        private void MMFind_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Find);
        }

        private void MMFindReplace_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.FindReplace);
        }

        private void MMUndo_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Undo);
        }

        private void MMRedo_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Redo);
        }

        private void MMRun_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Run);
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Options);
        }

        /// <summary>
        /// Wired to MMComment in InitializeComponent despite its name.
        /// </summary>
        private void toggleCommentsOnSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Comment);
        }

        /// <summary>
        /// Wired to MMUncomment in InitializeComponent.
        /// </summary>
        private void uncommentSelectedTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Uncomment);
        }

        private void MMInstallLicense_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.InstallLicense);
        }

        private void Help_Click(object sender, EventArgs e)
        {
            OnButtonPress(InterfaceButton.Help);
        }

        /// <summary>
        /// The designer does not set CheckOnClick, so the item only toggles here; the binding's
        /// Parse handler then writes the new state back to the setting.
        /// </summary>
        private void MMWordWrap_Click(object sender, EventArgs e)
        {
            MMWordWrap.Checked = !MMWordWrap.Checked;
        }

        #region Dispose Code

        /// <summary>
        /// Under disposing, it disposes designer components first, then plugin items, then detaches
        /// the wrap binding from Settings.Default before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                foreach (var disposable in _Disposables)
                {
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                if (_WrapBinding != null)
                {
                    MMWordWrap.DataBindings.Remove(_WrapBinding);
                    _WrapBinding = null;
                }
                GC.Collect();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Designer generated code

        private IContainer components;
        private ToolStrip MainMenu;
        private ToolStripButton MMOpen;
        private ToolStripButton MMSave;
        private ToolStripButton MMNew;
        private ToolStripButton MMFind;
        private ToolStripButton MMFindReplace;
        private ToolStripButton MMUndo;
        private ToolStripButton MMRedo;
        private ToolStripButton MMRun;
        private ToolStripButton Help;
        /// <summary>
        /// Plugin items are inserted into this dropdown relative to its last item, so License must
        /// stay last for plugins to land above it.
        /// </summary>
        private ToolStripDropDownButton MMTools;
        private ToolStripMenuItem MMWindows;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem MMInstallLicense;
        private ToolStripButton MMComment;
        private ToolStripButton MMUncomment;
        private ToolStripDropDownButton MMDocument;
        /// <summary>
        /// Uses this subclass because it is the target of _WrapBinding added to its DataBindings in
        /// the constructor.
        /// </summary>
        private BindableToolStripMenuItem MMWordWrap;
        /// <summary>
        /// Indexed by icon name in InitializeComponent, with each result cast to Image.
        /// </summary>
        private DesignTimeIconLoader IconLoader;

        /// <summary>
        /// Help is right-aligned and image-only, MMWindows starts empty and is filled by
        /// AddWindowMenuItem, and MMWordWrap sits inside the View dropdown.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainMenuView));
            MainMenu = new ToolStrip();
            MMOpen = new ToolStripButton();
            MMSave = new ToolStripButton();
            MMNew = new ToolStripButton();
            MMFind = new ToolStripButton();
            MMFindReplace = new ToolStripButton();
            MMUndo = new ToolStripButton();
            MMRedo = new ToolStripButton();
            MMRun = new ToolStripButton();
            Help = new ToolStripButton();
            MMComment = new ToolStripButton();
            MMUncomment = new ToolStripButton();
            MMDocument = new ToolStripDropDownButton();
            MMWordWrap = new BindableToolStripMenuItem();
            MMTools = new ToolStripDropDownButton();
            optionsToolStripMenuItem = new ToolStripMenuItem();
            MMWindows = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            MMInstallLicense = new ToolStripMenuItem();
            IconLoader = new DesignTimeIconLoader(components);
            MainMenu.SuspendLayout();
            SuspendLayout();
            // 
            // MainMenu
            // 
            MainMenu.Dock = DockStyle.Fill;
            MainMenu.Items.AddRange(new ToolStripItem[] {
                MMOpen,
                MMSave,
                MMNew,
                MMFind,
                MMFindReplace,
                MMUndo,
                MMRedo,
                MMRun,
                Help,
                MMComment,
                MMUncomment,
                MMDocument,
                MMTools});
            MainMenu.Location = new System.Drawing.Point(0, 0);
            MainMenu.Name = "MainMenu";
            MainMenu.Size = new System.Drawing.Size(860, 25);
            MainMenu.TabIndex = 1;
            MainMenu.Text = "Main Menu";
            // 
            // MMOpen
            // 
            MMOpen.Image = (Image)IconLoader["document_open"];
            MMOpen.ImageTransparentColor = Color.Magenta;
            MMOpen.Name = "MMOpen";
            MMOpen.Size = new System.Drawing.Size(56, 22);
            MMOpen.Text = "Open";
            MMOpen.Click += MMOpen_Click;
            // 
            // MMSave
            // 
            MMSave.Image = (Image)IconLoader["document_save"];
            MMSave.ImageTransparentColor = Color.Magenta;
            MMSave.Name = "MMSave";
            MMSave.Size = new Size(51, 22);
            MMSave.Text = "Save";
            MMSave.ToolTipText = "Save (Ctrl+S)";
            MMSave.Click += MMSave_Click;
            // 
            // MMNew
            // 
            MMNew.Image = (Image)IconLoader["document_new"];
            MMNew.ImageTransparentColor = Color.Magenta;
            MMNew.Name = "MMNew";
            MMNew.Size = new System.Drawing.Size(51, 22);
            MMNew.Text = "New";
            MMNew.Click += MMNew_Click;
            // 
            // MMFind
            // 
            MMFind.Image = (Image)IconLoader["edit_find"];
            MMFind.ImageTransparentColor = Color.Magenta;
            MMFind.Name = "MMFind";
            MMFind.Size = new Size(50, 22);
            MMFind.Text = "Find";
            MMFind.ToolTipText = "Find (Ctrl+F or Alt+F)";
            MMFind.Click += MMFind_Click;
            // 
            // MMFindReplace
            // 
            MMFindReplace.Image = (Image)IconLoader["edit_find_replace"];
            MMFindReplace.ImageTransparentColor = Color.Magenta;
            MMFindReplace.Name = "MMFindReplace";
            MMFindReplace.Size = new Size(96, 22);
            MMFindReplace.Text = "Find/Replace";
            MMFindReplace.ToolTipText = "Find/Replace (Ctrl+H or Alt+H)";
            MMFindReplace.Click += MMFindReplace_Click;
            // 
            // MMUndo
            // 
            MMUndo.Image = (Image)IconLoader["edit_undo"];
            MMUndo.ImageTransparentColor = Color.Magenta;
            MMUndo.Name = "MMUndo";
            MMUndo.Size = new Size(56, 22);
            MMUndo.Text = "Undo";
            MMUndo.ToolTipText = "Undo (Ctrl+Z)";
            MMUndo.Click += MMUndo_Click;
            // 
            // MMRedo
            // 
            MMRedo.Image = (Image)IconLoader["edit_redo"];
            MMRedo.ImageTransparentColor = Color.Magenta;
            MMRedo.Name = "MMRedo";
            MMRedo.Size = new Size(54, 22);
            MMRedo.Text = "Redo";
            MMRedo.ToolTipText = "Redo (Ctrl+Y)";
            MMRedo.Click += MMRedo_Click;
            // 
            // MMRun
            // 
            MMRun.Image = (Image)IconLoader["run"];
            MMRun.ImageTransparentColor = Color.Magenta;
            MMRun.Name = "MMRun";
            MMRun.Size = new Size(48, 22);
            MMRun.Text = "Run";
            MMRun.ToolTipText = "Run (Ctrl+R)";
            MMRun.Click += MMRun_Click;
            // 
            // Help
            // 
            Help.Alignment = ToolStripItemAlignment.Right;
            Help.DisplayStyle = ToolStripItemDisplayStyle.Image;
            Help.Image = (Image)IconLoader["help_about"];
            Help.ImageTransparentColor = Color.Magenta;
            Help.Name = "Help";
            Help.Size = new Size(23, 22);
            Help.Text = "Help";
            Help.Click += Help_Click;
            // 
            // MMComment
            // 
            MMComment.Image = (Image)IconLoader["comment"];
            MMComment.ImageTransparentColor = Color.Magenta;
            MMComment.Name = "MMComment";
            MMComment.Size = new Size(81, 22);
            MMComment.Text = "Comment";
            MMComment.Click += toggleCommentsOnSelectedToolStripMenuItem_Click;
            // 
            // MMUncomment
            // 
            MMUncomment.Image = (Image)IconLoader["undo_comment"];
            MMUncomment.ImageTransparentColor = Color.Magenta;
            MMUncomment.Name = "MMUncomment";
            MMUncomment.Size = new Size(94, 22);
            MMUncomment.Text = "Uncomment";
            MMUncomment.Click += uncommentSelectedTextToolStripMenuItem_Click;
            // 
            // MMDocument
            // 
            MMDocument.DropDownItems.AddRange(new ToolStripItem[] { MMWordWrap });
            MMDocument.Image = (Image)IconLoader["view"];
            MMDocument.ImageTransparentColor = Color.Magenta;
            MMDocument.Name = "MMDocument";
            MMDocument.Size = new Size(61, 22);
            MMDocument.Text = "View";
            // 
            // MMWordWrap
            // 
            MMWordWrap.Name = "MMWordWrap";
            MMWordWrap.Size = new Size(134, 22);
            MMWordWrap.Text = "Word Wrap";
            MMWordWrap.ToolTipText = "Word Wrap";
            MMWordWrap.Click += MMWordWrap_Click;
            // 
            // MMTools
            // 
            MMTools.DropDownItems.AddRange(new ToolStripItem[] {
                optionsToolStripMenuItem,
                MMWindows,
                toolStripSeparator1,
                MMInstallLicense});
            MMTools.Image = (Image)IconLoader["tools"];
            MMTools.ImageTransparentColor = Color.Magenta;
            MMTools.Name = "MMTools";
            MMTools.Size = new Size(65, 22);
            MMTools.Text = "Tools";
            // 
            // optionsToolStripMenuItem
            // 
            optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            optionsToolStripMenuItem.Size = new Size(205, 22);
            optionsToolStripMenuItem.Text = "Editor Options...";
            optionsToolStripMenuItem.Click += optionsToolStripMenuItem_Click;
            // 
            // MMWindows
            // 
            MMWindows.Name = "MMWindows";
            MMWindows.Size = new Size(205, 22);
            MMWindows.Text = "Windows";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(202, 6);
            // 
            // MMInstallLicense
            // 
            MMInstallLicense.Name = "MMInstallLicense";
            MMInstallLicense.Size = new Size(205, 22);
            MMInstallLicense.Text = "Install Purchased License";
            MMInstallLicense.Click += MMInstallLicense_Click;
            // 
            // MainMenuView
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            AutoSize = true;
            Controls.Add(MainMenu);
            Name = "MainMenuView";
            Size = new Size(860, 25);
            MainMenu.ResumeLayout(false);
            MainMenu.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #region interface members

        /// <summary>
        /// Explicit interface members forward straight to the control's own properties, so callers
        /// holding only the interface can position and show the view.
        /// </summary>
        System.Drawing.Point IMainMenuView.Location { get => Location; set => Location = value; }
        string IMainMenuView.Name { get => Name; set => Name = value; }
        System.Drawing.Size IMainMenuView.Size { get => Size; set => Size = value; }
        int IMainMenuView.TabIndex { get => TabIndex; set => TabIndex = value; }

        bool IView.Visible { get => Visible; set => Visible = value; }
        Form IView.ParentForm => ParentForm;

        #endregion
        #endregion
    }
}
