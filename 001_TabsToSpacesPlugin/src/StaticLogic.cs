/*
 * Holds the helpers shared by both plugin commands. Regex rewrites change only the run of spaces
 * and tabs at the start of each line. A save and restore of the caret and scroll state surrounds a
 * full replacement of the text.
 */
using System;
using System.Windows.Forms;
using ScintillaNET;
using System.Text.RegularExpressions;

namespace TabsToSpacesPlugin
{
    class StaticLogic
    {
        /// <summary>
        /// Multiline makes ^ match at every line start, so only leading whitespace changes. Each
        /// tab becomes tabWidth spaces, whatever its column; with width 4, "  \tx" becomes six
        /// spaces followed by x.
        /// </summary>
        internal static string ConvertTabsToSpaces(string Text, int tabWidth)
        {
            string SpaceTab = new string(' ', tabWidth);
            return Regex.Replace(Text, @"^( |\t)+", delegate(Match m)
            {
                return m.Value.Replace("\t", SpaceTab);
            }, RegexOptions.Multiline);
        }

        internal static string ConvertSpacesToTabs(string Text, int tabWidth)
        {
            string SpaceTab = new string(' ', tabWidth);
            // Expanding tabs first turns mixed indentation into pure spaces. Each full group of
            // tabWidth spaces then becomes a tab, and a remainder stays as spaces: with width 4,
            // six spaces become a tab and two spaces.
            Text = ConvertTabsToSpaces(Text, tabWidth);
            return Regex.Replace(Text, @"^(\t|" + SpaceTab + ")+", delegate(Match m)
            {
                return m.Value.Replace(SpaceTab, '\t'.ToString());
            }, RegexOptions.Multiline);
        }

        /// <summary>
        /// Stores the caret as a pixel point rather than a character offset, together with the
        /// first visible line and the horizontal scroll, in an anonymous object that is read back
        /// through dynamic.
        /// </summary>
        internal static dynamic SaveViewPosition(Scintilla Editor)
        {
            return new
            {
                X = Editor.PointXFromPosition(Editor.CurrentPos), 
                Y = Editor.PointYFromPosition(Editor.CurrentPos), 
                ScrollPos = Editor.Lines.FirstVisibleIndex, 
                XOffset = Editor.Scrolling.HorizontalScrollOffset
            };
        }

        internal static void RestoreViewPosition(Scintilla Editor, dynamic viewPos)
        {
            // The first visible line is restored before the point is mapped back, so the saved
            // pixel coordinates refer to the same vertical view as when they were taken.
            Editor.Lines.FirstVisibleIndex = viewPos.ScrollPos;
            Editor.CurrentPos = Editor.PositionFromPoint(viewPos.X, viewPos.Y);
            Editor.Scrolling.HorizontalScrollOffset = viewPos.XOffset;
        }
    }
}
