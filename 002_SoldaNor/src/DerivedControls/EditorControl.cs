/*
 * Scintilla editor whose constructor only adds Alt+F and Alt+H find and replace bindings.
 * ApplyDefaultStyle does the remaining setup: it binds wrapping, tab width, tab or space use and
 * font to the application settings. It also resizes the line-number margin on zoom, UI update and
 * resize. TabWidth and UseSpacesInsteadOfTabs map onto Scintilla's indentation, and the second one
 * is inverted.
 */
using SoldaNor.Properties;
using ScintillaNET;
using System.Windows.Forms;
using System.Drawing;

namespace SoldaNor.DerivedControls
{
	public class EditorControl : Scintilla
	{
		bool _Disposed = false;
		/// <summary>
		/// These record the digit count and zoom used at the last sizing; -1 makes the first
		/// SizeMargin call always measure.
		/// </summary>
		int lastNumberLength = -1;
		int lastZoom = -1;
		Font _AllStylesFont = Settings.Default.EditorFont;
		public EditorControl()
			: base()
		{
			Commands.AddBinding(Keys.F, Keys.Alt, BindableCommand.ShowFind);
			Commands.AddBinding(Keys.H, Keys.Alt, BindableCommand.ShowReplace);
		}

		public LineWrappingMode LineWrappingMode
		{
			get { return base.LineWrapping.Mode; }
			set { base.LineWrapping.Mode = value; }
		}

		public void ApplyDefaultStyle()
		{
			base.Margins.Margin0.Width = 24;
			base.IsBraceMatching = true;
			base.SupressControlCharacters = true;
			base.Indentation.SmartIndentType = SmartIndent.Simple;
			this.AllowDrop = true;

			base.DataBindings.Add("LineWrappingMode", Settings.Default, "LineWrappingMode");
			base.DataBindings.Add("TabWidth", Settings.Default, "TabWidth");
			base.DataBindings.Add("UseSpacesInsteadOfTabs", Settings.Default, "UseSpacesInsteadOfTabs");
			// Dynamic line number
			base.ZoomFactorChanged += (o, e) => SizeMargin();
			base.NativeInterface.UpdateUI += (o, e) => SizeMargin();
			this.Resize += (o, e) => SizeMargin();

			this.DragOver += SQLEditor_DragOver;
			this.DragEnter += SQLEditor_DragEnter;
			AllStylesFont = Settings.Default.EditorFont;
            DataBindings.Add(new Binding("AllStylesFont", Settings.Default, "EditorFont", true, DataSourceUpdateMode.OnPropertyChanged));

			TabIndex = 0;
			Styles.BraceLight.Bold = true;
			Styles.BraceLight.ForeColor = Color.Red;
			Styles.Default.BackColor = SystemColors.Window;
			NativeInterface.SendMessageDirect(2565u, true); // SCI_SETADDITIONALSELECTIONTYPING
			NativeInterface.SendMessageDirect(2596u, 1); // SCI_SETVIRTUALSPACEOPTIONS: rectangular selection
		}
		
		public int TabWidth
		{
			get
			{
				return Indentation.TabWidth;
			}
			set
			{
				Indentation.TabWidth = value;
			}
		}
		public bool UseSpacesInsteadOfTabs
		{
			get
			{
				return !Indentation.UseTabs;
			}
			set
			{
				Indentation.UseTabs = !value;
			}
		}

		/// <summary>
		/// The save point and the emptied undo buffer make the new text the baseline, so undo
		/// cannot go back past it; Modified is then set to isModified.
		/// </summary>
		public void SetText(string text, bool isModified = false)
		{
			this.Text = text;
			NativeInterface.SetSavePoint();
			UndoRedo.EmptyUndoBuffer();
			Modified = isModified;
		}

		public Font AllStylesFont
		{
			get
			{
				return _AllStylesFont;
			}
			set
			{
				_AllStylesFont = value;
				foreach (var i in Lexing.StyleNameMap)
				{
					Styles[i.Key].Font = value;
				}
			}
		}

		private void SizeMargin()
		{
			var lastVisLine = Lines.FirstVisibleIndex + NativeInterface.LinesOnScreen();
			var lastLine = NativeInterface.DocLineFromVisible(lastVisLine) + 1;
			var zoom = ZoomFactor;

			var lastLineText = lastLine.ToString();
			// Remeasures only when the digit count or zoom changes: going from 99 to 100 widens
			// the margin, but 100 to 101 keeps it.
			if (lastNumberLength != lastLineText.Length || lastZoom != zoom)
			{
				int width;
				using (Font font = new Font(Font.FontFamily, Font.SizeInPoints + zoom, Font.Style)) width = TextRenderer.MeasureText(lastLine.ToString(), font).Width;
				Margins[0].Width = width;
				lastNumberLength = lastLineText.Length;
				lastZoom = zoom;
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (!_Disposed)
			{
				base.Dispose(disposing);
				while (DataBindings.Count > 0)
				{
					DataBindings.RemoveAt(0);
				}
				_Disposed = true;
			}
		}
		void SQLEditor_DragOver(object sender, DragEventArgs e)
		{
			Focus();
			Point p = PointToClient(new Point(e.X, e.Y));
			CurrentPos = PositionFromPoint(p.X, p.Y);
		}
		void SQLEditor_DragEnter(object sender, DragEventArgs e)
		{

			// Accepts only text data, and only as a copy; for other data the effect is left as it
			// is.
			if (e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Copy;
		}
	}
}
