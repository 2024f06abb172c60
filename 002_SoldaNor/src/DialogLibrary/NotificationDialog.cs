/*
 * A message box built at run time. The constructor fills a table layout with the icon for the
 * MessageBoxIcon, the message, an optional check box and one button for each result of the chosen
 * MessageBoxButtons. Each button carries its DialogResult, so pressing it closes the dialog.
 * ShowDialog then casts that result to NotificationDialogResult, whose values mirror DialogResult.
 * After the dialog closes, DontAskAgain reads the check box.
 */
using System.Drawing;
using System.Windows.Forms;
using SoldaNor.Forms;

namespace DialogLibrary
{
    /// <summary>
    /// The button that closed a NotificationDialog; the values are those of DialogResult.
    /// </summary>
    public enum NotificationDialogResult
    {
        /// <summary>
        /// The values stay equal to DialogResult's, so the cast in ShowDialog maps each result to
        /// the member of the same name.
        /// </summary>
        None = DialogResult.None,
        OK = DialogResult.OK,
        Cancel = DialogResult.Cancel,
        Abort = DialogResult.Abort,
        Retry = DialogResult.Retry,
        Ignore = DialogResult.Ignore,
        Yes = DialogResult.Yes,
        No = DialogResult.No
    }

    /// <summary>
    /// A message box with an icon, the standard buttons and an optional "don't ask again" check
    /// box. Escape, or closing the window, answers Cancel.
    /// </summary>
    public class NotificationDialog : ViewDialog
    {
        public NotificationDialog(string message, string title, MessageBoxButtons buttons, string dontAskAgainMessage, MessageBoxIcon icon)
        {
            InitializeComponent();
            SetDialogStyle(title);
            MessageLabel.Text = message;
            Icon systemIcon = IconFor(icon);
            if (systemIcon != null)
                IconBox.Image = systemIcon.ToBitmap();
            DontAskAgainCheckbox.Text = dontAskAgainMessage;
            // A null message hides the box; an empty string still shows a check box with no label.
            DontAskAgainCheckbox.Visible = dontAskAgainMessage != null;
            DialogResult[] results = ResultsFor(buttons);
            // The buttons flow from the right, so the last is added first.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                // The button's text is the result's enum name, such as "Yes" or "Cancel".
                Button button = AddButton(Buttons, results[i].ToString(), results[i]);
                // The first result becomes the default button, so Enter answers OK, Yes, Abort or
                // Retry, depending on the set.
                if (i == 0)
                    AcceptButton = button;
                // CancelButton is set only when the set includes Cancel, as in OKCancel,
                // YesNoCancel and RetryCancel.
                if (results[i] == DialogResult.Cancel)
                    CancelButton = button;
            }
        }

        /// <summary>
        /// true when the "don't ask again" box was checked
        /// </summary>
        public bool DontAskAgain
        {
            get { return DontAskAgainCheckbox.Checked; }
        }

        /// <summary>
        /// Shows the dialog modally and returns the button pressed.
        /// </summary>
        public new NotificationDialogResult ShowDialog()
        {
            // Closing the window without pressing a button gives DialogResult.Cancel, which maps
            // to NotificationDialogResult.Cancel.
            return (NotificationDialogResult)base.ShowDialog();
        }

        private static DialogResult[] ResultsFor(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    // OK, and any other value such as an undefined one, gives a single OK button.
                    return new[] { DialogResult.OK };
            }
        }

        private static Icon IconFor(MessageBoxIcon icon)
        {
            // Hand is also Error and Stop, Exclamation is Warning, Asterisk is Information.
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                default:
                    // None, and any value without a mapped system icon, leaves the picture box
                    // empty.
                    return null;
            }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.Table = new TableLayoutPanel();
            this.IconBox = new PictureBox();
            this.MessageLabel = new Label();
            this.DontAskAgainCheckbox = new CheckBox();
            this.Buttons = NewButtonPanel();
            this.Table.SuspendLayout();
            this.SuspendLayout();
            // 
            // Table
            // 
            this.Table.AutoSize = true;
            this.Table.ColumnCount = 2;
            this.Table.Controls.Add(this.IconBox, 0, 0);
            this.Table.Controls.Add(this.MessageLabel, 1, 0);
            this.Table.Controls.Add(this.DontAskAgainCheckbox, 1, 1);
            this.Table.Controls.Add(this.Buttons, 0, 2);
            this.Table.SetColumnSpan(this.Buttons, 2);
            this.Table.Padding = new Padding(12);
            this.Table.RowCount = 3;
            // 
            // IconBox
            // 
            this.IconBox.SizeMode = PictureBoxSizeMode.AutoSize;
            // 
            // MessageLabel
            // 
            this.MessageLabel.AutoSize = true;
            this.MessageLabel.MaximumSize = new Size(400, 0);
            this.MessageLabel.Padding = new Padding(6);
            // 
            // DontAskAgainCheckbox
            // 
            this.DontAskAgainCheckbox.AutoSize = true;
            // 
            // Buttons
            // 
            this.Buttons.Anchor = AnchorStyles.Right;
            this.Buttons.Dock = DockStyle.None;
            // 
            // NotificationDialog
            // 
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.Table);
            this.Name = "NotificationDialog";
            this.Table.ResumeLayout(false);
            this.Table.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TableLayoutPanel Table;
        private PictureBox IconBox;
        private Label MessageLabel;
        private CheckBox DontAskAgainCheckbox;
        private FlowLayoutPanel Buttons;
        #endregion
    }
}
