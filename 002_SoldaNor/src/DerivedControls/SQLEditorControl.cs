using SoldaNor.Interfaces;
using System;

namespace SoldaNor.DerivedControls
{
	/// <summary>
	/// The SQL editor of a query tab: an EditorControl in the default style that can comment and
	/// uncomment the selected lines with SQL line comments.
	/// </summary>
	public class SQLEditorControl : EditorControl, ISQLEditorControl
	{
		const string _Comment = "--";

		public SQLEditorControl()
			: base()
		{
			ApplyDefaultStyle();
		}

		/// <summary>
		/// Prefixes each selected line with "--"; with toggleComments, lines already commented are
		/// uncommented instead.
		/// </summary>
		public void CommentSelectedLines(bool toggleComments)
		{
			EditSelectedLines(line => toggleComments && IsCommented(line) ? Uncomment(line) : _Comment + line);
		}

		/// <summary>
		/// Removes the "--" in front of each selected line that starts with one.
		/// </summary>
		public void UncommentSelectedLines()
		{
			EditSelectedLines(line => IsCommented(line) ? Uncomment(line) : line);
		}

		static bool IsCommented(string line)
		{
			return line.TrimStart().StartsWith(_Comment);
		}

		static string Uncomment(string line)
		{
			return line.Remove(line.IndexOf(_Comment), _Comment.Length);
		}

		/// <summary>
		/// Rewrites the whole lines the selection touches as one undo step, then selects them. A
		/// selection ending at the start of a line leaves that line out.
		/// </summary>
		void EditSelectedLines(Func<string, string> edit)
		{
			string text = Text;
			int start = SelectionStart, end = start + SelectionLength;
			if (end > start && text[end - 1] == '\n') end--;
			start = start == 0 ? 0 : text.LastIndexOf('\n', start - 1) + 1;
			end = text.IndexOf('\n', end);
			if (end < 0) end = text.Length;
			string[] lines = text.Substring(start, end - start).Split('\n');
			for (int i = 0; i < lines.Length; i++) lines[i] = edit(lines[i]);
			string block = string.Join("\n", lines);
			Select(start, end - start);
			SelectedText = block;
			Select(start, block.Length);
		}
	}
}
