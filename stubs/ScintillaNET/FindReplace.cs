// Stand-in for ScintillaNET's find/replace component and its dialog: plain-text search with
// match case and whole word, over the Scintilla stand-in.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ScintillaNET
{
	/// <summary>
	/// Finds and replaces in its Scintilla; ShowFind and ShowReplace open its own dialog.
	/// </summary>
	public class FindReplace : IDisposable
	{
		FindReplaceDialog _Window;

		public Scintilla Scintilla { get; set; }

		public FindReplaceDialog Window => _Window ?? (_Window = new FindReplaceDialog { FindReplace = this });

		public void ShowFind() { Show(false); }
		public void ShowReplace() { Show(true); }

		void Show(bool replace)
		{
			var w = Window;
			w.ReplaceMode = replace;
			string selected = Scintilla.SelectedText;
			if (selected.Length > 0 && selected.IndexOf('\n') < 0) w.FindText = selected;
			if (!w.Visible) w.Show(Scintilla.FindForm());
			w.Activate();
		}

		static Regex Pattern(string what, bool matchCase, bool wholeWord)
		{
			string p = Regex.Escape(what);
			return new Regex(wholeWord ? @"(?<!\w)" + p + @"(?!\w)" : p, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
		}

		/// <summary>selects the next match after the selection, wrapping to the start; false if there is none</summary>
		public bool FindNext(string what, bool matchCase, bool wholeWord)
		{
			if (string.IsNullOrEmpty(what)) return false;
			var s = Scintilla;
			var r = Pattern(what, matchCase, wholeWord);
			var m = r.Match(s.Text, Math.Min(s.SelectionStart + s.SelectionLength, s.TextLength));
			if (!m.Success) m = r.Match(s.Text);
			if (m.Success) { s.Select(m.Index, m.Length); s.ScrollToCaret(); }
			return m.Success;
		}

		/// <summary>replaces the selection if it is a match, then finds the next one</summary>
		public bool ReplaceNext(string what, string with, bool matchCase, bool wholeWord)
		{
			if (string.IsNullOrEmpty(what)) return false;
			var s = Scintilla;
			var m = Pattern(what, matchCase, wholeWord).Match(s.Text, s.SelectionStart);
			if (m.Success && m.Index == s.SelectionStart && m.Length == s.SelectionLength) s.SelectedText = with;
			return FindNext(what, matchCase, wholeWord);
		}

		/// <summary>replaces every match as one undo step; returns the count</summary>
		public int ReplaceAll(string what, string with, bool matchCase, bool wholeWord)
		{
			if (string.IsNullOrEmpty(what)) return 0;
			var s = Scintilla;
			int count = 0, caret = s.SelectionStart;
			string text = Pattern(what, matchCase, wholeWord).Replace(s.Text, m => { count++; return with; });
			if (count > 0) { s.Text = text; s.Select(Math.Min(caret, text.Length), 0); }
			return count;
		}

		public void Dispose() { _Window?.Dispose(); }
	}

	/// <summary>
	/// The find/replace window: find next, replace, replace all, with match case and whole word.
	/// It hides rather than closes, and works on its FindReplace's control.
	/// </summary>
	public class FindReplaceDialog : Form
	{
		readonly TextBox _Find = new TextBox(), _Replace = new TextBox();
		readonly CheckBox _MatchCase = new CheckBox { Text = "Match case" }, _WholeWord = new CheckBox { Text = "Whole word" };
		readonly Label _ReplaceLabel = new Label { Text = "Replace with:" }, _Status = new Label();
		readonly Button _ReplaceButton, _ReplaceAllButton;

		public FindReplaceDialog()
		{
			Text = "Find";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(390, 126);
			Place(new Label { Text = "Find what:" }, 8, 11, 80);
			Place(_Find, 90, 8, 200);
			Place(_ReplaceLabel, 8, 39, 80);
			Place(_Replace, 90, 36, 200);
			Place(_MatchCase, 8, 64, 110);
			Place(_WholeWord, 120, 64, 110);
			Place(_Status, 8, 96, 280);
			AcceptButton = Place(new Button { Text = "Find Next" }, 300, 8, 82);
			((Button)AcceptButton).Click += (s, e) => Report(FindReplace.FindNext(FindText, _MatchCase.Checked, _WholeWord.Checked) ? "" : "Text not found");
			_ReplaceButton = Place(new Button { Text = "Replace" }, 300, 36, 82);
			_ReplaceButton.Click += (s, e) => Report(FindReplace.ReplaceNext(FindText, _Replace.Text, _MatchCase.Checked, _WholeWord.Checked) ? "" : "Text not found");
			_ReplaceAllButton = Place(new Button { Text = "Replace All" }, 300, 64, 82);
			_ReplaceAllButton.Click += (s, e) => Report(FindReplace.ReplaceAll(FindText, _Replace.Text, _MatchCase.Checked, _WholeWord.Checked) + " replaced");
			CancelButton = Place(new Button { Text = "Close" }, 300, 92, 82);
			((Button)CancelButton).Click += (s, e) => Hide();
		}

		public FindReplace FindReplace { get; set; }
		public string FindText { get { return _Find.Text; } set { _Find.Text = value; } }

		/// <summary>shows or hides the replace field and buttons</summary>
		public bool ReplaceMode
		{
			get { return _Replace.Visible; }
			set
			{
				_ReplaceLabel.Visible = _Replace.Visible = _ReplaceButton.Visible = _ReplaceAllButton.Visible = value;
				Text = value ? "Replace" : "Find";
				_Status.Text = "";
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); }
			base.OnFormClosing(e);
		}

		void Report(string status) { _Status.Text = status; }

		T Place<T>(T control, int x, int y, int width) where T : Control
		{
			control.SetBounds(x, y, width, control.Height);
			Controls.Add(control);
			return control;
		}
	}
}
