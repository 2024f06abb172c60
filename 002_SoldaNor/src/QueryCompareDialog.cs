/*
 * Shows two SQL queries side by side in a modal dialog and returns the text the user picks. The
 * constructors store the texts in OldQuery and NewQuery and bind the editors' Text and the note
 * label's Visible to form properties. OnLoad then writes the texts into the editors and resets
 * their undo history and modified flag. The two pick buttons set ResultValue and close the form
 * with OK, and the public ShowDialog maps ResultValue to the chosen text, or to an empty string on
 * cancel. The explicit IDialog and IView members forward to the Form's own members, and
 * FormClosing is passed on as ViewClosing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SoldaNor.EventClasses;
using SoldaNor.Interfaces;

namespace SoldaNor
{
    internal class QueryCompareDialog : Form, IQueryCompareDialog, IDialog, IView, IDisposable
    {
        private System.ComponentModel.IContainer components;
        private SoldaNor.DerivedControls.SQLEditorControl OldQueryEditor;
        private SoldaNor.DerivedControls.SQLEditorControl NewQueryEditor;
        private System.Windows.Forms.Button OldQueryButton;
        private System.Windows.Forms.Button NewQueryButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button CncButton;
        private System.Windows.Forms.Label QueriesSameLabel;

        public string OldQuery
        {
            get;
            set;
        }

        public string NewQuery
        {
            get;
            set;
        }

        public QueryCompareResult ResultValue
        {
            get;
            set;
        }

        public QueryCompareDialog()
        {
            InitializeComponent();
            // None is the result until a pick button is clicked, so closing by Cancel or the title
            // bar makes ShowDialog return an empty string.
            ResultValue = QueryCompareResult.None;
            OldQuery = string.Empty;
            NewQuery = string.Empty;
            
            FormClosing += QueryCompareDialog_FormClosing;

            // Must follow InitializeComponent, because the bindings need the editors and the label
            // to exist.
            DoDataBinding();
        }

        void QueryCompareDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the close reason and the current Cancel flag are passed on; e is not updated
            // from the handlers' args afterwards.
            OnViewClosing(new ViewClosingEventArgs(e.CloseReason, e.Cancel));
        }

        public event EventHandler<ViewClosingEventArgs> ViewClosing;

        protected void OnViewClosing(ViewClosingEventArgs args)
        {
            // With no subscribers, raising the event does nothing.
            if (ViewClosing != null) ViewClosing(this, args);
        }
    

        /// <summary>
        /// The chained this() has already bound the controls. OnLoad copies these texts into the
        /// editors explicitly so they are shown.
        /// </summary>
        internal QueryCompareDialog(string OldQuery, string NewQuery) : this()
        {
            ResultValue = QueryCompareResult.None;
            this.OldQuery = OldQuery;
            this.NewQuery = NewQuery;
        }

        private void DoDataBinding()
        {
            OldQueryEditor.DataBindings.Add("Text", this, "OldQuery");
            NewQueryEditor.DataBindings.Add("Text", this, "NewQuery");
            // EqualOldNew is recomputed on each read, so the note label is visible only when the
            // two queries compare equal.
            QueriesSameLabel.DataBindings.Add("Visible", this, "EqualOldNew");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OldQueryEditor.Text = OldQuery;
            // The save point and the emptied undo buffer make the loaded text the baseline, so
            // undo cannot clear it and Modified starts as false.
            OldQueryEditor.SetSavePoint();
            OldQueryEditor.EmptyUndoBuffer();
            OldQueryEditor.Modified = false;
            NewQueryEditor.Text = NewQuery;
            NewQueryEditor.SetSavePoint();
            NewQueryEditor.EmptyUndoBuffer();
            NewQueryEditor.Modified = false;
        }

        public string ShowDialog(IWin32Window owner)
        {
            // Blocks until the form closes. The DialogResult is ignored here, and the outcome
            // comes from ResultValue.
            base.ShowDialog(owner);

            // For example, clicking the left button sets PickOld, so the call returns OldQuery.
            // Cancel leaves None and gives string.Empty.
            switch (ResultValue)
            {
                case QueryCompareResult.PickOld:
                    {
                        return this.OldQuery;
                    }
                case QueryCompareResult.PickNew:
                    {
                        return this.NewQuery;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Callers using IDialog get the raw DialogResult instead of the text: OK for either pick,
        /// Cancel from the Cancel button.
        /// </summary>
        System.Windows.Forms.DialogResult SoldaNor.Interfaces.IDialog.ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        bool SoldaNor.Interfaces.IView.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        System.Windows.Forms.Form SoldaNor.Interfaces.IView.ParentForm
        {
            get
            {
                return ParentForm;
            }
        }

        void SoldaNor.Interfaces.IView.Activate()
        {
            Activate();
        }

        private void OldQueryButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the form closes after this handler records the
            // pick.
            ResultValue = QueryCompareDialog.QueryCompareResult.PickOld;
        }

        private void NewQueryButton_Click(object sender, EventArgs e)
        {
            ResultValue = QueryCompareDialog.QueryCompareResult.PickNew;
        }

        public enum QueryCompareResult
        {
            /// <summary>
            /// -1 keeps "no choice" apart from both pick values.
            /// </summary>
            None = -1,
            PickOld = 0,
            PickNew = 1
        }

        public bool EqualOldNew
        {
            get
            {
                // Computed from the current property values each time, not cached.
                return HelperMethods.StringsEqualNoWhitespace(OldQuery, NewQuery);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column table: the editors in row 0, the pick buttons in row 1, and the
        /// equality note and Cancel in row 2. Both pick buttons carry DialogResult.OK and Cancel
        /// carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryCompareDialog));
            this.OldQueryButton = new System.Windows.Forms.Button();
            this.NewQueryButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.OldQueryEditor = new SoldaNor.DerivedControls.SQLEditorControl();
            this.NewQueryEditor = new SoldaNor.DerivedControls.SQLEditorControl();
            this.CncButton = new System.Windows.Forms.Button();
            this.QueriesSameLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OldQueryEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NewQueryEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // OldQueryButton
            // 
            this.OldQueryButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OldQueryButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OldQueryButton.Location = new System.Drawing.Point(3, 149);
            this.OldQueryButton.Name = "OldQueryButton";
            this.OldQueryButton.Size = new System.Drawing.Size(338, 22);
            this.OldQueryButton.TabIndex = 3;
            this.OldQueryButton.Text = "Editor's Copy";
            this.OldQueryButton.UseVisualStyleBackColor = true;
            this.OldQueryButton.Click += new System.EventHandler(this.OldQueryButton_Click);
            // 
            // NewQueryButton
            // 
            this.NewQueryButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NewQueryButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.NewQueryButton.Location = new System.Drawing.Point(347, 149);
            this.NewQueryButton.Name = "NewQueryButton";
            this.NewQueryButton.Size = new System.Drawing.Size(338, 22);
            this.NewQueryButton.TabIndex = 4;
            this.NewQueryButton.Text = "Access's Copy";
            this.NewQueryButton.UseVisualStyleBackColor = true;
            this.NewQueryButton.Click += new System.EventHandler(this.NewQueryButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(691, 47);
            this.label1.TabIndex = 6;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.OldQueryEditor, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.NewQueryEditor, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.OldQueryButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.NewQueryButton, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.CncButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.QueriesSameLabel, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 59);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(688, 202);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // OldQueryEditor
            // 
            this.OldQueryEditor.AllowDrop = true;
            this.OldQueryEditor.AllStylesFont = new System.Drawing.Font("Courier New", 9.75F);
            this.OldQueryEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OldQueryEditor.ConfigurationManager.CustomLocation = "ScintillaNET.xml";
            this.OldQueryEditor.ConfigurationManager.Language = "mssql";
            this.OldQueryEditor.Font = new System.Drawing.Font("Courier New", 10F);
            this.OldQueryEditor.IsBraceMatching = true;
            this.OldQueryEditor.Lexing.Lexer = ScintillaNET.Lexer.MsSql;
            this.OldQueryEditor.Lexing.LexerName = "mssql";
            this.OldQueryEditor.Lexing.LineCommentPrefix = "--";
            this.OldQueryEditor.Lexing.StreamCommentPrefix = "/* ";
            this.OldQueryEditor.Lexing.StreamCommentSufix = " */";
            this.OldQueryEditor.Location = new System.Drawing.Point(3, 3);
            this.OldQueryEditor.Margins.Margin0.Width = 20;
            this.OldQueryEditor.Name = "OldQueryEditor";
            this.OldQueryEditor.Size = new System.Drawing.Size(338, 140);
            this.OldQueryEditor.Styles.BraceBad.FontName = "Courier New";
            this.OldQueryEditor.Styles.BraceBad.Size = 10F;
            this.OldQueryEditor.Styles.BraceLight.Bold = true;
            this.OldQueryEditor.Styles.BraceLight.FontName = "Courier New";
            this.OldQueryEditor.Styles.BraceLight.ForeColor = System.Drawing.Color.Red;
            this.OldQueryEditor.Styles.BraceLight.Size = 10F;
            this.OldQueryEditor.Styles.CallTip.FontName = "Courier New";
            this.OldQueryEditor.Styles.CallTip.Size = 9.75F;
            this.OldQueryEditor.Styles.ControlChar.FontName = "Courier New";
            this.OldQueryEditor.Styles.ControlChar.Size = 10F;
            this.OldQueryEditor.Styles.Default.BackColor = System.Drawing.SystemColors.Window;
            this.OldQueryEditor.Styles.Default.FontName = "Courier New";
            this.OldQueryEditor.Styles.Default.Size = 10F;
            this.OldQueryEditor.Styles.IndentGuide.FontName = "Courier New";
            this.OldQueryEditor.Styles.IndentGuide.Size = 10F;
            this.OldQueryEditor.Styles.LastPredefined.FontName = "Courier New";
            this.OldQueryEditor.Styles.LastPredefined.Size = 10F;
            this.OldQueryEditor.Styles.LineNumber.FontName = "Courier New";
            this.OldQueryEditor.Styles.LineNumber.Size = 10F;
            this.OldQueryEditor.Styles.Max.FontName = "Courier New";
            this.OldQueryEditor.Styles.Max.Size = 10F;
            this.OldQueryEditor.TabIndex = 0;
            // 
            // NewQueryEditor
            // 
            this.NewQueryEditor.AllowDrop = true;
            this.NewQueryEditor.AllStylesFont = new System.Drawing.Font("Courier New", 9.75F);
            this.NewQueryEditor.ConfigurationManager.CustomLocation = "ScintillaNET.xml";
            this.NewQueryEditor.ConfigurationManager.Language = "mssql";
            this.NewQueryEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NewQueryEditor.Font = new System.Drawing.Font("Courier New", 10F);
            this.NewQueryEditor.IsBraceMatching = true;
            this.NewQueryEditor.Lexing.Lexer = ScintillaNET.Lexer.MsSql;
            this.NewQueryEditor.Lexing.LexerName = "mssql";
            this.NewQueryEditor.Lexing.LineCommentPrefix = "--";
            this.NewQueryEditor.Lexing.StreamCommentPrefix = "/* ";
            this.NewQueryEditor.Lexing.StreamCommentSufix = " */";
            this.NewQueryEditor.Location = new System.Drawing.Point(347, 3);
            this.NewQueryEditor.Margins.Margin0.Width = 20;
            this.NewQueryEditor.Name = "NewQueryEditor";
            this.NewQueryEditor.Size = new System.Drawing.Size(338, 140);
            this.NewQueryEditor.Styles.BraceBad.FontName = "Courier New";
            this.NewQueryEditor.Styles.BraceBad.Size = 10F;
            this.NewQueryEditor.Styles.BraceLight.Bold = true;
            this.NewQueryEditor.Styles.BraceLight.FontName = "Courier New";
            this.NewQueryEditor.Styles.BraceLight.ForeColor = System.Drawing.Color.Red;
            this.NewQueryEditor.Styles.BraceLight.Size = 10F;
            this.NewQueryEditor.Styles.CallTip.FontName = "Courier New";
            this.NewQueryEditor.Styles.CallTip.Size = 9.75F;
            this.NewQueryEditor.Styles.ControlChar.FontName = "Courier New";
            this.NewQueryEditor.Styles.ControlChar.Size = 10F;
            this.NewQueryEditor.Styles.Default.BackColor = System.Drawing.SystemColors.Window;
            this.NewQueryEditor.Styles.Default.FontName = "Courier New";
            this.NewQueryEditor.Styles.Default.Size = 10F;
            this.NewQueryEditor.Styles.IndentGuide.FontName = "Courier New";
            this.NewQueryEditor.Styles.IndentGuide.Size = 10F;
            this.NewQueryEditor.Styles.LastPredefined.FontName = "Courier New";
            this.NewQueryEditor.Styles.LastPredefined.Size = 10F;
            this.NewQueryEditor.Styles.LineNumber.FontName = "Courier New";
            this.NewQueryEditor.Styles.LineNumber.Size = 10F;
            this.NewQueryEditor.Styles.Max.FontName = "Courier New";
            this.NewQueryEditor.Styles.Max.Size = 10F;
            this.NewQueryEditor.TabIndex = 1;
            // 
            // CncButton
            // 
            this.CncButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CncButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CncButton.Location = new System.Drawing.Point(610, 177);
            this.CncButton.Name = "CncButton";
            this.CncButton.Size = new System.Drawing.Size(75, 22);
            this.CncButton.TabIndex = 5;
            this.CncButton.Text = "Cancel";
            this.CncButton.UseVisualStyleBackColor = true;
            // 
            // QueriesSameLabel
            // 
            this.QueriesSameLabel.AutoSize = true;
            this.QueriesSameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.QueriesSameLabel.ForeColor = System.Drawing.Color.Black;
            this.QueriesSameLabel.Location = new System.Drawing.Point(3, 174);
            this.QueriesSameLabel.Name = "QueriesSameLabel";
            this.QueriesSameLabel.Size = new System.Drawing.Size(327, 26);
            this.QueriesSameLabel.TabIndex = 6;
            this.QueriesSameLabel.Text = "Note: Apart from formatting and comments, both queries are the same";
            // 
            // QueryCompareDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClientSize = new System.Drawing.Size(712, 273);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "QueryCompareDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Compare Queries";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OldQueryEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NewQueryEditor)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
