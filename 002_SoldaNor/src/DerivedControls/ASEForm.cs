using System.ComponentModel;
using System.Windows.Forms;

namespace SoldaNor.DerivedControls
{
	/// <summary>
	/// A form that allows the escape key to cancel the operation
	/// </summary>
	public class ASEForm : Form
	{
		public ASEForm()
			: base()
		{
			// KeyPreview lets the form see Escape even when a child control has focus.
			KeyPreview = true;
		}
		
		/// <summary>
		/// Pressing escape will cause the dialogresult to change to cancel
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		public bool EscapeCancels { get; set; } = true;

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape && EscapeCancels)
			{
				DialogResult = DialogResult.Cancel;
				Close();
				e.Handled = true;
			}
			base.OnKeyUp(e);
		}
	}
}
