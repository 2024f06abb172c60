/*
 * Modal dialog that asks for a query name, exposes it through IQueryNameDialog and reports its
 * closing as a ViewClosing event. The OK and Cancel buttons set DialogResult. Enter in the textbox
 * closes with OK only after both its key-down and key-up reach the textbox. When the dialog is
 * shown, the existing name is selected, so typing replaces it.
 */
using SoldaNor.DerivedControls;
using SoldaNor.EventClasses;
using SoldaNor.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace SoldaNor
{
    [ComVisibleAttribute(false)]
    public partial class QueryNameDialog : ASEForm, IQueryNameDialog
    {
        /// <summary>
        /// KeyDown sets this on Enter, and KeyUp closes only when it is set. An Enter pressed
        /// elsewhere and released in the textbox therefore does not close the dialog.
        /// </summary>
        bool EnterInProgress = false;

        public QueryNameDialog()
        {
            InitializeComponent();
            this.FormClosing += new FormClosingEventHandler(QueryNameDialog_FormClosing);
        }

        void QueryNameDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Passes the close reason and the current cancel flag to ViewClosing listeners.
            this.OnViewClosing( new ViewClosingEventArgs( e.CloseReason, e.Cancel ) );
        }


        #region IView Implementation

        public event EventHandler<ViewClosingEventArgs> ViewClosing;
        protected void OnViewClosing(ViewClosingEventArgs args)
        {
            if (ViewClosing != null)
            {
                ViewClosing(this, args);
            }
        }
        #endregion

        #region IQueryNameDialog Implementation
        public string QueryName
        {
            get
            {
                // Trimmed on read but stored as given, so "  abc " reads back as "abc".
                return this.QueryNameTextbox.Text.Trim();
            }

            set
            {
                this.QueryNameTextbox.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }
        #endregion IQueryNameDialog Implementation

        private void QueryNameTextbox_KeyUp(object sender, KeyEventArgs e)
        {
            if ((EnterInProgress) && (e.KeyCode == Keys.Enter))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        private void QueryNameTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                EnterInProgress = true;
            }

        }

        private void QueryNameDialog_Shown(object sender, System.EventArgs e)
        {
            this.QueryNameTextbox.SelectAll();
            this.QueryNameTextbox.Focus();
        }
    }
}
