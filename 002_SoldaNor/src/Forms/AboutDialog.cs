/*
 * Builds a fixed about box of three stacked labels: title and contact from resources, version from
 * the running assembly. Its one OK button is both accept and cancel, so Enter and Escape close it
 * alike.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SoldaNor.Interfaces;
using SoldaNor.Properties;

namespace SoldaNor.Forms
{
    /// <summary>
    /// The about box: the application's title, version and contact address.
    /// </summary>
    public class AboutDialog : ViewDialog, IAboutDialog
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.Lines = new FlowLayoutPanel();
            this.TitleLabel = new Label();
            this.VersionLabel = new Label();
            this.ContactLabel = new Label();
            this.Buttons = NewButtonPanel();
            this.SuspendLayout();
            // 
            // Lines
            // 
            this.Lines.AutoSize = true;
            this.Lines.Controls.Add(this.TitleLabel);
            this.Lines.Controls.Add(this.VersionLabel);
            this.Lines.Controls.Add(this.ContactLabel);
            this.Lines.Dock = DockStyle.Top;
            this.Lines.FlowDirection = FlowDirection.TopDown;
            this.Lines.Padding = new Padding(12);
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
            this.TitleLabel.Text = Resources.ApplicationTitle;
            // 
            // VersionLabel
            // 
            this.VersionLabel.AutoSize = true;
            this.VersionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            // 
            // ContactLabel
            // 
            this.ContactLabel.AutoSize = true;
            this.ContactLabel.Text = "Contact: " + Resources.ContactEmail;
            // 
            // Buttons
            // 
            this.OKButton = AddButton(this.Buttons, "OK", DialogResult.OK);
            // 
            // AboutDialog
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.OKButton;
            this.ClientSize = new Size(320, 150);
            this.Controls.Add(this.Lines);
            this.Controls.Add(this.Buttons);
            this.Name = "AboutDialog";
            this.SetDialogStyle("About " + Resources.ApplicationTitle);
            this.ResumeLayout(false);
        }

        private FlowLayoutPanel Lines;
        private Label TitleLabel;
        private Label VersionLabel;
        private Label ContactLabel;
        private FlowLayoutPanel Buttons;
        private Button OKButton;
        #endregion
    }
}
