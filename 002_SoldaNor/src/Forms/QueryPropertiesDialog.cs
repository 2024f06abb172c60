/*
 * Edits three query values in a two-column layout and tracks whether the user changed any of them.
 * The Properties getter builds a fresh QueryPropertyValues from the controls on each call; the
 * setter fills the controls through SetDialogValues.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SoldaNor.Interfaces;

namespace SoldaNor.Forms
{
    /// <summary>
    /// Edits a query's description, ODBC connect string and returns-records flag.
    /// </summary>
    public class QueryPropertiesDialog : ViewDialog, IQueryProperties
    {
        public QueryPropertiesDialog()
        {
            InitializeComponent();
        }

        #region IQueryProperties Implementation
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Set by Value_Changed on any edit and never cleared here; assigning Properties fires the
        /// same change events when a value differs, so callers reset IsDirty after filling the
        /// dialog.
        /// </summary>
        public bool IsDirty { get; set; }

        public QueryPropertyValues Properties
        {
            get
            {
                QueryPropertyValues values = new QueryPropertyValues();
                values.Description = DescriptionTextbox.Text;
                values.ODBCConnectString = ConnectTextbox.Text;
                values.ODBCReturnsRecords = ReturnsRecordsCheckbox.Checked;
                return values;
            }
            set
            {
                SetDialogValues(value.ODBCConnectString, value.ODBCReturnsRecords, value.Description);
            }
        }

        /// <summary>
        /// The parameters run connect string, returns-records flag, description, unlike the order
        /// in which the dialog shows them.
        /// </summary>
        public void SetDialogValues(string ConnectText, bool ReturnsData, string Description)
        {
            ConnectTextbox.Text = ConnectText;
            ReturnsRecordsCheckbox.Checked = ReturnsData;
            DescriptionTextbox.Text = Description;
        }
        #endregion

        private void Value_Changed(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.Fields = new TableLayoutPanel();
            this.DescriptionTextbox = new TextBox();
            this.ConnectTextbox = new TextBox();
            this.ReturnsRecordsCheckbox = new CheckBox();
            this.Buttons = NewButtonPanel();
            this.Fields.SuspendLayout();
            this.SuspendLayout();
            // 
            // Fields
            // 
            this.Fields.ColumnCount = 2;
            this.Fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.Fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Fields.Controls.Add(new Label { Text = "Description:", AutoSize = true }, 0, 0);
            this.Fields.Controls.Add(this.DescriptionTextbox, 1, 0);
            this.Fields.Controls.Add(new Label { Text = "ODBC connect string:", AutoSize = true }, 0, 1);
            this.Fields.Controls.Add(this.ConnectTextbox, 1, 1);
            this.Fields.Controls.Add(this.ReturnsRecordsCheckbox, 1, 2);
            this.Fields.Dock = DockStyle.Fill;
            this.Fields.Padding = new Padding(6);
            this.Fields.RowCount = 3;
            this.Fields.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 
            // DescriptionTextbox
            // 
            this.DescriptionTextbox.AcceptsReturn = true;
            this.DescriptionTextbox.Dock = DockStyle.Fill;
            this.DescriptionTextbox.Multiline = true;
            this.DescriptionTextbox.ScrollBars = ScrollBars.Vertical;
            this.DescriptionTextbox.TextChanged += new EventHandler(this.Value_Changed);
            // 
            // ConnectTextbox
            // 
            this.ConnectTextbox.Dock = DockStyle.Fill;
            this.ConnectTextbox.TextChanged += new EventHandler(this.Value_Changed);
            // 
            // ReturnsRecordsCheckbox
            // 
            this.ReturnsRecordsCheckbox.AutoSize = true;
            this.ReturnsRecordsCheckbox.Text = "ODBC query returns records";
            this.ReturnsRecordsCheckbox.CheckedChanged += new EventHandler(this.Value_Changed);
            // 
            // Buttons
            // 
            this.CancelBtn = AddButton(this.Buttons, "Cancel", DialogResult.Cancel);
            this.OKButton = AddButton(this.Buttons, "OK", DialogResult.OK);
            // 
            // QueryPropertiesDialog
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(440, 220);
            this.Controls.Add(this.Fields);
            this.Controls.Add(this.Buttons);
            this.Name = "QueryPropertiesDialog";
            this.SetDialogStyle("Query Properties");
            this.Fields.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private TableLayoutPanel Fields;
        private TextBox DescriptionTextbox;
        private TextBox ConnectTextbox;
        private CheckBox ReturnsRecordsCheckbox;
        private FlowLayoutPanel Buttons;
        private Button OKButton;
        private Button CancelBtn;
        #endregion
    }
}
