// Stand-in for ScintillaNET's Scintilla editor control: a WinForms RichTextBox with an undo history,
// a save point and the settings objects SoldaNor calls. Only the members the program uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
	public enum LineWrappingMode { None, Word, Char }
	public enum SmartIndent { None, Simple }
	public enum Lexer { MsSql }
	public enum BindableCommand { ShowFind, ShowReplace }

	/// <summary>
	/// The editor control. Every text change is one undo step; Modified is true while the
	/// undo position differs from the save point.
	/// </summary>
	public class Scintilla : RichTextBox, ISupportInitialize
	{
		class Edit { public int Pos; public string Old, New; }

		readonly List<Edit> _Edits = new List<Edit>();
		int _Done, _SavePoint;
		string _Last = "";
		bool _Applying, _WasModified;
		int _Zoom;

		public Scintilla()
		{
			AcceptsTab = true;
			WordWrap = false;
			HideSelection = false;
			DetectUrls = false;
			Commands = new Commands(this);
			FindReplace = new FindReplace { Scintilla = this };
			LineWrapping = new LineWrapping(this);
			Styles = new StyleCollection(this);
			Lines = new LineCollection(this);
			Scrolling = new Scrolling(this);
			UndoRedo = new UndoRedo(this);
			NativeInterface = new NativeInterface(this);
			Styles.Default.Font = Font;
		}

		public Commands Commands { get; }
		public FindReplace FindReplace { get; }
		public LineWrapping LineWrapping { get; }
		public StyleCollection Styles { get; }
		public new LineCollection Lines { get; }
		public Scrolling Scrolling { get; }
		public UndoRedo UndoRedo { get; }
		public NativeInterface NativeInterface { get; }
		public Indentation Indentation { get; } = new Indentation();
		public MarginCollection Margins { get; } = new MarginCollection();
		public Lexing Lexing { get; } = new Lexing();
		public ConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();
		public bool IsBraceMatching { get; set; }
		public bool SupressControlCharacters { get; set; }

		public new event EventHandler ModifiedChanged;
		public event EventHandler ZoomFactorChanged;

		/// <summary>points added to the default style's font size</summary>
		public new int ZoomFactor
		{
			get { return _Zoom; }
			set { _Zoom = value; ShowDefaultStyle(); ZoomFactorChanged?.Invoke(this, EventArgs.Empty); }
		}

		public override string Text
		{
			get { return base.Text ?? ""; }
			set { _Applying = true; base.Text = value; _Applying = false; Record(); }
		}

		public override string SelectedText
		{
			get { return base.SelectedText; }
			set { _Applying = true; base.SelectedText = value; _Applying = false; Record(); }
		}

		/// <summary>the selected text's length: Mono's own count is too long across line breaks</summary>
		public override int SelectionLength
		{
			get { return base.SelectedText.Length; }
			set { base.SelectionLength = value; }
		}

		public new bool Modified
		{
			get { return _Done != _SavePoint; }
			set { _SavePoint = value ? -1 : _Done; CheckModified(); }
		}

		public int CurrentPos
		{
			get { return SelectionStart; }
			set { Select(value, 0); }
		}

		public void SetSavePoint() { Modified = false; }

		public void EmptyUndoBuffer()
		{
			_SavePoint = _SavePoint == _Done ? 0 : -1;
			_Done = 0;
			_Edits.Clear();
		}

		public new void Undo()
		{
			if (_Done > 0) { var e = _Edits[--_Done]; Apply(e.Pos, e.New.Length, e.Old); }
		}

		public new void Redo()
		{
			if (_Done < _Edits.Count) { var e = _Edits[_Done++]; Apply(e.Pos, e.Old.Length, e.New); }
		}

		/// <summary>inserts text at the caret, leaving the caret after it</summary>
		public void InsertText(string text)
		{
			Select(CurrentPos, 0);
			SelectedText = text;
		}

		public int PositionFromPoint(int x, int y) { return GetCharIndexFromPosition(new Point(x, y)); }
		public int PointXFromPosition(int pos) { return GetPositionFromCharIndex(pos).X; }
		public int PointYFromPosition(int pos) { return GetPositionFromCharIndex(pos).Y; }

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnTextChanged(EventArgs e)
		{
			if (!_Applying) Record();
			base.OnTextChanged(e);
			NativeInterface?.OnUpdateUI();
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			NativeInterface?.OnUpdateUI();
		}

		/// <summary>
		/// Bound commands first, then undo/redo keys, spaces for Tab, and Enter as CR LF keeping
		/// the indent with smart indent on.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (Commands.Run(keyData)) return true;
			if (keyData == (Keys.Control | Keys.Z)) { Undo(); return true; }
			if (keyData == (Keys.Control | Keys.Y)) { Redo(); return true; }
			if ((keyData == Keys.Tab && !Indentation.UseTabs || keyData == Keys.Enter) && !ReadOnly)
			{
				string text = Text;
				int caret = SelectionStart, start = caret == 0 ? 0 : text.LastIndexOf('\n', caret - 1) + 1, end = start;
				if (keyData == Keys.Tab)
				{
					int width = Math.Max(1, Indentation.TabWidth);
					SelectedText = new string(' ', width - (caret - start) % width);
					return true;
				}
				while (Indentation.SmartIndentType != SmartIndent.None && end < caret && (text[end] == ' ' || text[end] == '\t')) end++;
				SelectedText = "\r\n" + text.Substring(start, end - start);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) FindReplace.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>records the change since the last known text as one undo step</summary>
		void Record()
		{
			string now = Text, last = _Last;
			if (now == last) return;
			int p = 0, s = 0, max = Math.Min(now.Length, last.Length);
			while (p < max && now[p] == last[p]) p++;
			while (s < max - p && now[now.Length - 1 - s] == last[last.Length - 1 - s]) s++;
			_Edits.RemoveRange(_Done, _Edits.Count - _Done);
			if (_SavePoint > _Done) _SavePoint = -1;
			_Edits.Add(new Edit { Pos = p, Old = last.Substring(p, last.Length - p - s), New = now.Substring(p, now.Length - p - s) });
			_Done++;
			_Last = now;
			CheckModified();
		}

		/// <summary>replaces the recorded range in the text itself and puts the caret after it</summary>
		void Apply(int pos, int length, string text)
		{
			string all = Text;
			_Applying = true;
			base.Text = all.Substring(0, pos) + text + all.Substring(pos + length);
			Select(pos + text.Length, 0);
			_Applying = false;
			_Last = Text;
			CheckModified();
		}

		void CheckModified()
		{
			if (Modified == _WasModified) return;
			_WasModified = Modified;
			ModifiedChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>the text box shows the default style: its font (plus zoom) and colours</summary>
		internal void ShowDefaultStyle()
		{
			var style = Styles?.Default;
			if (style?.FontName == null) return;
			Font = new Font(style.FontName, Math.Max(1f, style.Size + _Zoom), style.Bold ? FontStyle.Bold : FontStyle.Regular);
			if (!style.ForeColor.IsEmpty) ForeColor = style.ForeColor;
			if (!style.BackColor.IsEmpty) BackColor = style.BackColor;
		}
	}

	/// <summary>key bindings: a bound key runs its command instead of reaching the text box</summary>
	public class Commands
	{
		readonly Scintilla _Owner;
		readonly Dictionary<Keys, BindableCommand> _Bindings = new Dictionary<Keys, BindableCommand>();

		internal Commands(Scintilla owner) { _Owner = owner; }

		public void AddBinding(Keys shortcut, Keys modifiers, BindableCommand command) { _Bindings[shortcut | modifiers] = command; }

		internal bool Run(Keys keyData)
		{
			if (!_Bindings.TryGetValue(keyData, out var command)) return false;
			if (command == BindableCommand.ShowFind) _Owner.FindReplace.ShowFind();
			else _Owner.FindReplace.ShowReplace();
			return true;
		}
	}

	public class LineWrapping
	{
		readonly Scintilla _Owner;
		internal LineWrapping(Scintilla owner) { _Owner = owner; }

		/// <summary>None turns the text box's word wrap off; Word and Char turn it on</summary>
		public LineWrappingMode Mode
		{
			get { return _Owner.WordWrap ? LineWrappingMode.Word : LineWrappingMode.None; }
			set { _Owner.WordWrap = value != LineWrappingMode.None; }
		}
	}

	public class Indentation
	{
		public int TabWidth { get; set; } = 8;
		public bool UseTabs { get; set; } = true;
		public SmartIndent SmartIndentType { get; set; }
	}

	public class Margin
	{
		public int Width { get; set; }
	}

	public class MarginCollection
	{
		readonly Margin[] _Margins = { new Margin(), new Margin(), new Margin() };
		public Margin this[int index] => _Margins[index];
		public Margin Margin0 => _Margins[0];
	}

	/// <summary>a text style; only the default style shows, the others are kept</summary>
	public class Style
	{
		readonly Action _Changed;
		string _FontName;
		float _Size;
		bool _Bold;
		Color _ForeColor, _BackColor;

		internal Style(Action changed) { _Changed = changed ?? (() => { }); }

		public string FontName { get { return _FontName; } set { _FontName = value; _Changed(); } }
		public float Size { get { return _Size; } set { _Size = value; _Changed(); } }
		public bool Bold { get { return _Bold; } set { _Bold = value; _Changed(); } }
		public Color ForeColor { get { return _ForeColor; } set { _ForeColor = value; _Changed(); } }
		public Color BackColor { get { return _BackColor; } set { _BackColor = value; _Changed(); } }

		public Font Font
		{
			get { return _FontName == null ? null : new Font(_FontName, _Size, _Bold ? FontStyle.Bold : FontStyle.Regular); }
			set { _FontName = value.Name; _Size = value.SizeInPoints; _Bold = value.Bold; _Changed(); }
		}
	}

	/// <summary>styles by name; "DEFAULT" is the one the text box shows</summary>
	public class StyleCollection
	{
		readonly Scintilla _Owner;
		readonly Dictionary<string, Style> _Styles = new Dictionary<string, Style>();
		internal StyleCollection(Scintilla owner) { _Owner = owner; }

		public Style this[string name]
		{
			get
			{
				if (!_Styles.TryGetValue(name, out var style))
					_Styles[name] = style = new Style(name == "DEFAULT" ? _Owner.ShowDefaultStyle : (Action)null);
				return style;
			}
		}

		public Style Default => this["DEFAULT"];
		public Style BraceLight => this["BRACELIGHT"];
		public Style BraceBad => this["BRACEBAD"];
		public Style CallTip => this["CALLTIP"];
		public Style ControlChar => this["CONTROLCHAR"];
		public Style IndentGuide => this["INDENTGUIDE"];
		public Style LastPredefined => this["LASTPREDEFINED"];
		public Style LineNumber => this["LINENUMBER"];
		public Style Max => this["MAX"];
	}

	/// <summary>lexer settings, kept: the text box does no highlighting</summary>
	public class Lexing
	{
		public Lexer Lexer { get; set; }
		public string LexerName { get; set; }
		public string LineCommentPrefix { get; set; }
		public string StreamCommentPrefix { get; set; }
		public string StreamCommentSufix { get; set; }
		/// <summary>style names of the lexer, keys of Styles</summary>
		public Dictionary<string, int> StyleNameMap { get; } = new Dictionary<string, int> { { "DEFAULT", 0 } };
	}

	public class ConfigurationManager
	{
		public string CustomLocation { get; set; }
		public string Language { get; set; }
	}

	public class LineCollection
	{
		readonly Scintilla _Owner;
		internal LineCollection(Scintilla owner) { _Owner = owner; }

		/// <summary>
		/// The top line in view. Setting it scrolls that line to the top; the caret stays where it
		/// was if that is still in view, otherwise it moves to that line (a text box keeps its caret in view).
		/// </summary>
		public int FirstVisibleIndex
		{
			get { return _Owner.GetLineFromCharIndex(_Owner.GetCharIndexFromPosition(new Point(1, 1))); }
			set
			{
				var o = _Owner;
				int start = o.SelectionStart, length = o.SelectionLength, line = o.GetFirstCharIndexFromLine(value);
				o.Select(o.TextLength, 0);
				o.Select(line < 0 ? o.TextLength : line, 0);
				int y = o.GetPositionFromCharIndex(start).Y;
				if (y >= 0 && y < o.ClientSize.Height) o.Select(start, length);
			}
		}
	}

	public class Scrolling
	{
		readonly Scintilla _Owner;
		internal Scrolling(Scintilla owner) { _Owner = owner; }

		/// <summary>
		/// Pixels scrolled sideways. A text box scrolls sideways only to show its caret, so
		/// setting it has no effect beyond where CurrentPos already scrolled.
		/// </summary>
		public int HorizontalScrollOffset
		{
			get
			{
				var o = _Owner;
				int line = o.GetLineFromCharIndex(o.GetCharIndexFromPosition(new Point(1, 1)));
				return Math.Max(0, 1 - o.GetPositionFromCharIndex(o.GetFirstCharIndexFromLine(line)).X);
			}
			set { }
		}
	}

	public class UndoRedo
	{
		readonly Scintilla _Owner;
		internal UndoRedo(Scintilla owner) { _Owner = owner; }
		public void EmptyUndoBuffer() { _Owner.EmptyUndoBuffer(); }
	}

	/// <summary>the few direct calls the program makes; messages are not interpreted</summary>
	public class NativeInterface
	{
		readonly Scintilla _Owner;
		internal NativeInterface(Scintilla owner) { _Owner = owner; }

		/// <summary>raised after the text or the selection changed</summary>
		public event EventHandler UpdateUI;
		internal void OnUpdateUI() { UpdateUI?.Invoke(_Owner, EventArgs.Empty); }

		public void SetSavePoint() { _Owner.SetSavePoint(); }
		public int SendMessageDirect(uint message, bool wParam) { return 0; }
		public int SendMessageDirect(uint message, int wParam) { return 0; }
		public int LinesOnScreen() { return Math.Max(1, _Owner.ClientSize.Height / _Owner.Font.Height); }

		/// <summary>the document line (counted by line breaks) of a display line</summary>
		public int DocLineFromVisible(int displayLine)
		{
			int end = _Owner.GetFirstCharIndexFromLine(displayLine);
			string text = _Owner.Text;
			if (end < 0 || end > text.Length) end = text.Length;
			int line = 0;
			for (int i = 0; i < end; i++) if (text[i] == '\n') line++;
			return line;
		}
	}
}
