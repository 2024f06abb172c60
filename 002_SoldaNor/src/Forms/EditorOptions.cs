/*
 * Builds a tabbed options dialog whose General tab rows are added in code through AddRow,
 * AddCheckBox and AddNumber. Each time the dialog becomes visible its fields are reloaded from
 * Settings.Default; the chosen font is held in _EditorFont until OK, whose click handler copies
 * every field back and saves. Plug-in tabs added by AddOptionsTab edit their objects directly
 * through property grids, and the update check is passed on through the UpdateCheckNow event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ScintillaNET;
using SoldaNor.Interfaces;
using SoldaNor.Properties;

namespace SoldaNor.Forms
{
    /// <summary>
    /// The options dialog: the user settings on the General tab, saved on OK, and a tab with a
    /// property grid for each plug-in's options object.
    /// </summary>
    public class EditorOptions : ViewDialog, IEditorOptionsView
    {
        /// <summary>
        /// Holds the font picked in the font dialog, since the button shows only its text; it is
        /// written to the settings only on OK.
        /// </summary>
        private Font _EditorFont;

        public EditorOptions()
        {
            InitializeComponent();
            VisibleChanged += EditorOptions_VisibleChanged;
        }

        #region IEditorOptionsView Implementation
        public event EventHandler UpdateCheckNow;

        public bool CheckForUpdatesEnabled
        {
            get { return CheckNowButton.Enabled; }
            set { CheckNowButton.Enabled = value; }
        }

        /// <summary>
        /// The property grid writes each edit straight into optionsObject, so those changes are
        /// kept even when the dialog is cancelled.
        /// </summary>
        public void AddOptionsTab(string tabName, object optionsObject)
        {
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = optionsObject;
            TabPage page = new TabPage(tabName);
            page.Controls.Add(grid);
            Tabs.TabPages.Add(page);
        }
        #endregion

        /// <summary>
        /// The fields are filled from the settings each time the dialog is shown, so a cancelled
        /// edit is forgotten.
        /// </summary>
        private void EditorOptions_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding also raises VisibleChanged; only showing reloads.
            if (!Visible)
                return;
            Settings settings = Settings.Default;
            _EditorFont = settings.EditorFont;
            // FontConverter turns the font into text such as "Consolas, 10pt" for the button
            // caption.
            FontButton.Text = new FontConverter().ConvertToString(_EditorFont);
            // NumericUpDown rejects values outside its range, so the stored tab width must lie in
            // 1 to 32 and MaximumQuerySize must be at least 1.
            TabWidthUpDown.Value = settings.TabWidth;
            SpacesCheckbox.Checked = settings.UseSpacesInsteadOfTabs;
            // Any wrapping mode other than None shows as checked, while OK writes back only Word
            // or None, so another stored mode becomes Word on save.
            WordWrapCheckbox.Checked = settings.LineWrappingMode != LineWrappingMode.None;
            DoubleClickCheckbox.Checked = settings.DoubleClickQueriesToOpen;
            GridCheckbox.Checked = settings.ShowResultsInGrid;
            AutoSaveCheckbox.Checked = settings.AutoSaveQueriesBeforeRunning;
            ConflictCheckbox.Checked = settings.ConflictingChangesChooseEditor;
            CtrlQCheckbox.Checked = settings.CtrlQTogglesComments;
            TableSearchCheckbox.Checked = settings.TableSearchForFields;
            SaveErrorsCheckbox.Checked = settings.ShowSaveErrorsInMessageBox;
            NamePatternTextbox.Text = settings.NewQueryNamePattern;
            MaxSizeUpDown.Value = settings.MaximumQuerySize;
            QueryFilterTextbox.Text = settings.DefaultQueryFilter;
            TableFilterTextbox.Text = settings.DefaultTableFilter;
            UpdatesCheckbox.Checked = settings.AutomaticallyCheckForUpdates;
        }

        /// <summary>
        /// OK also carries DialogResult.OK, so the dialog closes after this handler has stored the
        /// fields; Cancel skips it, leaving the settings untouched.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            Settings settings = Settings.Default;
            settings.EditorFont = _EditorFont;
            settings.TabWidth = (int)TabWidthUpDown.Value;
            settings.UseSpacesInsteadOfTabs = SpacesCheckbox.Checked;
            settings.LineWrappingMode = WordWrapCheckbox.Checked ? LineWrappingMode.Word : LineWrappingMode.None;
            settings.DoubleClickQueriesToOpen = DoubleClickCheckbox.Checked;
            settings.ShowResultsInGrid = GridCheckbox.Checked;
            settings.AutoSaveQueriesBeforeRunning = AutoSaveCheckbox.Checked;
            settings.ConflictingChangesChooseEditor = ConflictCheckbox.Checked;
            settings.CtrlQTogglesComments = CtrlQCheckbox.Checked;
            settings.TableSearchForFields = TableSearchCheckbox.Checked;
            settings.ShowSaveErrorsInMessageBox = SaveErrorsCheckbox.Checked;
            settings.NewQueryNamePattern = NamePatternTextbox.Text;
            settings.MaximumQuerySize = (int)MaxSizeUpDown.Value;
            settings.DefaultQueryFilter = QueryFilterTextbox.Text;
            settings.DefaultTableFilter = TableFilterTextbox.Text;
            settings.AutomaticallyCheckForUpdates = UpdatesCheckbox.Checked;
            settings.Save();
        }

        private void FontButton_Click(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = _EditorFont;
                // On Cancel the earlier font and caption stay as they were.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _EditorFont = dialog.Font;
                    FontButton.Text = new FontConverter().ConvertToString(_EditorFont);
                }
            }
        }

        private void CheckNowButton_Click(object sender, EventArgs e)
        {
            // This button's DialogResult is None, so the dialog stays open after the event is
            // raised.
            if (UpdateCheckNow != null)
                UpdateCheckNow(this, e);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Adds a row to the General tab: the field with its label, or a check box alone.
        /// </summary>
        private T AddRow<T>(string label, T field) where T : Control
        {
            // RowCount++ yields the old count, so rows number from 0 in call order: the font row
            // is 0, tab width 1, the first check box 2.
            int row = General.RowCount++;
            if (label != null)
                General.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            field.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            General.Controls.Add(field, 1, row);
            return field;
        }

        private CheckBox AddCheckBox(string text)
        {
            return AddRow(null, new CheckBox { Text = text, AutoSize = true });
        }

        private NumericUpDown AddNumber(string label, int minimum, int maximum)
        {
            return AddRow(label, new NumericUpDown { Minimum = minimum, Maximum = maximum });
        }

        /// <summary>
        /// The order of the AddRow calls below is the order of rows on the General tab; the button
        /// panel flows right to left, so Cancel, added first, sits rightmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.Tabs = new TabControl();
            this.General = new TableLayoutPanel();
            this.Buttons = NewButtonPanel();
            this.SuspendLayout();
            // 
            // General
            // 
            this.General.AutoSize = true;
            this.General.ColumnCount = 2;
            this.General.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.General.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.General.Dock = DockStyle.Top;
            this.General.Padding = new Padding(6);
            this.FontButton = AddRow("Editor font:", new Button());
            this.FontButton.Click += new EventHandler(this.FontButton_Click);
            this.TabWidthUpDown = AddNumber("Tab width:", 1, 32);
            this.SpacesCheckbox = AddCheckBox("Use spaces instead of tabs");
            this.WordWrapCheckbox = AddCheckBox("Word wrap");
            this.DoubleClickCheckbox = AddCheckBox("Double-click opens queries");
            this.GridCheckbox = AddCheckBox("Show results in grid");
            this.AutoSaveCheckbox = AddCheckBox("Save queries before running");
            this.ConflictCheckbox = AddCheckBox("Conflicting changes: keep the editor's text");
            this.CtrlQCheckbox = AddCheckBox("Ctrl+Q toggles comments");
            this.TableSearchCheckbox = AddCheckBox("Table filter searches fields");
            this.SaveErrorsCheckbox = AddCheckBox("Show save errors in a message box");
            this.NamePatternTextbox = AddRow("New query name pattern:", new TextBox());
            this.MaxSizeUpDown = AddNumber("Maximum query size:", 1, int.MaxValue);
            this.QueryFilterTextbox = AddRow("Default query filter:", new TextBox());
            this.TableFilterTextbox = AddRow("Default table filter:", new TextBox());
            this.UpdatesCheckbox = AddCheckBox("Check for updates automatically");
            // 
            // Tabs
            // 
            this.Tabs.Dock = DockStyle.Fill;
            this.Tabs.TabPages.Add("General");
            this.Tabs.TabPages[0].AutoScroll = true;
            this.Tabs.TabPages[0].Controls.Add(this.General);
            // 
            // Buttons
            // 
            this.CancelBtn = AddButton(this.Buttons, "Cancel", DialogResult.Cancel);
            this.OKButton = AddButton(this.Buttons, "OK", DialogResult.OK);
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CheckNowButton = AddButton(this.Buttons, "Check for updates now", DialogResult.None);
            this.CheckNowButton.Click += new EventHandler(this.CheckNowButton_Click);
            // 
            // EditorOptions
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(460, 500);
            this.Controls.Add(this.Tabs);
            this.Controls.Add(this.Buttons);
            this.Name = "EditorOptions";
            this.SetDialogStyle("Options");
            this.ResumeLayout(false);
        }

        private TabControl Tabs;
        private TableLayoutPanel General;
        private Button FontButton;
        private NumericUpDown TabWidthUpDown;
        private CheckBox SpacesCheckbox;
        private CheckBox WordWrapCheckbox;
        private CheckBox DoubleClickCheckbox;
        private CheckBox GridCheckbox;
        private CheckBox AutoSaveCheckbox;
        private CheckBox ConflictCheckbox;
        private CheckBox CtrlQCheckbox;
        private CheckBox TableSearchCheckbox;
        private CheckBox SaveErrorsCheckbox;
        private TextBox NamePatternTextbox;
        private NumericUpDown MaxSizeUpDown;
        private TextBox QueryFilterTextbox;
        private TextBox TableFilterTextbox;
        private CheckBox UpdatesCheckbox;
        private FlowLayoutPanel Buttons;
        private Button OKButton;
        private Button CancelBtn;
        private Button CheckNowButton;
        #endregion
    }
}
