/*
 * Lays out a message and an install button in a top-down panel; clicking the button hands the work
 * to LicenseHelper.InstallLicense with this control as argument and raises LicenseInstalled only
 * when that call returns true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SoldaNor.Properties;

namespace SoldaNor.Forms
{
    /// <summary>
    /// Shown in place of the editor when there is no valid license: it offers to install a
    /// license file and reports when one was installed.
    /// </summary>
    public class ActivationPanel : UserControl
    {
        public ActivationPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// raised after a license file was installed
        /// </summary>
        public event EventHandler LicenseInstalled;

        private void InstallButton_Click(object sender, EventArgs e)
        {
            // A false result, or no subscriber, leaves the event unraised.
            if (LicenseHelper.InstallLicense(this) && LicenseInstalled != null)
                LicenseInstalled(this, EventArgs.Empty);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.Lines = new FlowLayoutPanel();
            this.MessageLabel = new Label();
            this.InstallButton = new Button();
            this.SuspendLayout();
            // 
            // Lines
            // 
            this.Lines.AutoSize = true;
            this.Lines.Controls.Add(this.MessageLabel);
            this.Lines.Controls.Add(this.InstallButton);
            this.Lines.FlowDirection = FlowDirection.TopDown;
            this.Lines.Location = new Point(0, 0);
            this.Lines.Padding = new Padding(12);
            // 
            // MessageLabel
            // 
            this.MessageLabel.AutoSize = true;
            this.MessageLabel.Font = new Font(this.Font.FontFamily, 10F);
            this.MessageLabel.MaximumSize = new Size(480, 0);
            this.MessageLabel.Text = Resources.ApplicationTitle + " needs a license. Install the license file you received to start using the editor.";
            // 
            // InstallButton
            // 
            this.InstallButton.AutoSize = true;
            this.InstallButton.Text = "Install License File...";
            this.InstallButton.Click += new EventHandler(this.InstallButton_Click);
            // 
            // ActivationPanel
            // 
            this.Controls.Add(this.Lines);
            this.Name = "ActivationPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private FlowLayoutPanel Lines;
        private Label MessageLabel;
        private Button InstallButton;
        #endregion
    }
}
