using System;
using System.Windows.Forms;
using SoldaNor.DerivedControls;
using SoldaNor.EventClasses;

namespace SoldaNor.Forms
{
    /// <summary>
    /// Base of the modal views: Escape cancels and closing is reported as ViewClosing, which
    /// listeners may cancel. A modal form is only hidden when it closes, so one instance can be
    /// shown many times.
    /// </summary>
    public class ViewDialog : ASEForm
    {
        public ViewDialog()
        {
            EscapeCancels = true;
            FormClosing += ViewDialog_FormClosing;
        }

        public event EventHandler<ViewClosingEventArgs> ViewClosing;

        private void ViewDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            ViewClosingEventArgs args = new ViewClosingEventArgs(e.CloseReason, e.Cancel);
            if (ViewClosing != null)
                ViewClosing(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Mono keeps the result of the previous showing, so without this reset closing the window
        /// with its X would report that result again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
                DialogResult = DialogResult.None;
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Adds a button that closes the dialog with the given result.
        /// </summary>
        protected static Button AddButton(Control panel, string text, DialogResult result)
        {
            Button button = new Button();
            button.AutoSize = true;
            button.Text = text;
            button.DialogResult = result;
            panel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// A row of buttons placed from the right.
        /// </summary>
        protected static FlowLayoutPanel NewButtonPanel()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            panel.Dock = DockStyle.Bottom;
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.WrapContents = false;
            return panel;
        }

        /// <summary>
        /// Sets the look shared by the dialogs.
        /// </summary>
        protected void SetDialogStyle(string text)
        {
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
