using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using SoldaNor.EventClasses;

namespace SoldaNor.DockWindows
{
    /// <summary>
    /// Base of the windows shown in the editor's dock panel. Closing is reported as ViewClosing,
    /// which listeners may cancel, and shortcut keys can be added to call a handler.
    /// </summary>
    public class ToolWindow : DockContent
    {
        private Dictionary<Keys, EventHandler> _ShortcutKeys = new Dictionary<Keys, EventHandler>();

        public ToolWindow()
        {
            ShowHint = DockState.DockLeft;
            FormClosing += ToolWindow_FormClosing;
        }

        private void ToolWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            ViewClosingEventArgs args = new ViewClosingEventArgs(e.CloseReason, e.Cancel);
            OnViewClosing(args);
            e.Cancel = args.Cancel;
        }

        public event EventHandler<ViewClosingEventArgs> ViewClosing;
        protected void OnViewClosing(ViewClosingEventArgs args)
        {
            if (ViewClosing != null)
                ViewClosing(this, args);
        }

        /// <summary>
        /// Visible follows the window's hidden state in the dock panel.
        /// </summary>
        public new bool Visible
        {
            get { return !IsHidden; }
            set { IsHidden = !value; }
        }

        public void AddShortcutKey(Keys keyCombination, EventHandler callback)
        {
            _ShortcutKeys[keyCombination] = callback;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            EventHandler callback;
            if (_ShortcutKeys.TryGetValue(keyData, out callback))
            {
                callback(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
