/*
 * Appends timestamped, colour-coded lines to a read-only rich text log and hosts a context menu
 * that a presenter fills. ShowStatusMessage formats the message with any arguments, picks the
 * colour from MessageColor, writes at the end of the log and scrolls there. Menu items are keyed
 * by their text, so SetDefaultMenuItem must be called after AddMenuItem with the same text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using SoldaNor.Interfaces;

namespace SoldaNor.DockWindows
{
    /// <summary>
    /// The Status window: a read-only log of messages, each line with its time and coloured by
    /// its type, and a context menu filled by the presenter.
    /// </summary>
    public class StatusWindow : ToolWindow, IStatusView
    {
        public StatusWindow()
        {
            InitializeComponent();
        }

        #region IStatusView implementation
        public string SelectedText
        {
            get { return StatusText.SelectedText; }
        }

        public void ShowStatusMessage(StatusMessageType messageType, string message, params string[] args)
        {
            // Formatting only runs when arguments are given, so a message holding literal braces
            // passes through unchanged without them; with arguments, "Saved {0}" and "Q1" become
            // "Saved Q1".
            if (args != null && args.Length > 0)
                message = string.Format(message, args);

            // The colour applies to the text added at the end of the log.
            StatusText.Select(StatusText.TextLength, 0);
            StatusText.SelectionColor = MessageColor(messageType);
            // {0:T} is the long time pattern of the current culture, so a line reads like
            // "14:05:09  Saved Q1" followed by a newline.
            StatusText.AppendText(string.Format("{0:T}  {1}{2}", DateTime.Now, message, Environment.NewLine));
            StatusText.ScrollToCaret();
        }

        public void AddMenuItem(string text, EventHandler handler)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            // The name doubles as the lookup key used by SetDefaultMenuItem.
            menuItem.Name = text;
            menuItem.Click += handler;
            StatusMenu.Items.Add(menuItem);
        }

        /// <summary>
        /// Moves the item added with this text to the top of the menu and shows it bold.
        /// </summary>
        public void SetDefaultMenuItem(string text)
        {
            ToolStripItem menuItem = StatusMenu.Items[text];
            StatusMenu.Items.Remove(menuItem);
            StatusMenu.Items.Insert(0, menuItem);
            menuItem.Font = new Font(menuItem.Font, FontStyle.Bold);
        }

        public void Clear()
        {
            StatusText.Clear();
        }
        #endregion

        /// <summary>
        /// Error and SaveError share red; any type not listed uses the system window text colour.
        /// </summary>
        private static Color MessageColor(StatusMessageType messageType)
        {
            switch (messageType)
            {
                case StatusMessageType.Error:
                case StatusMessageType.SaveError:
                    return Color.Red;
                case StatusMessageType.Warning:
                    return Color.DarkOrange;
                case StatusMessageType.Question:
                    return Color.Blue;
                default:
                    return SystemColors.WindowText;
            }
        }

        #region Windows Designer Generated Code
        private void InitializeComponent()
        {
            this.StatusText = new FullRichTextbox();
            this.StatusMenu = new ContextMenuStrip();
            this.SuspendLayout();
            // 
            // StatusText
            // 
            this.StatusText.BackColor = SystemColors.Window;
            this.StatusText.ContextMenuStrip = this.StatusMenu;
            this.StatusText.Dock = DockStyle.Fill;
            this.StatusText.Name = "StatusText";
            this.StatusText.ReadOnly = true;
            // 
            // StatusWindow
            // 
            this.ClientSize = new Size(500, 150);
            this.Controls.Add(this.StatusText);
            this.Name = "StatusWindow";
            this.ShowHint = DockState.DockBottom;
            this.Text = "Status";
            this.ResumeLayout(false);
        }

        private FullRichTextbox StatusText;
        private ContextMenuStrip StatusMenu;
        #endregion
    }
}
