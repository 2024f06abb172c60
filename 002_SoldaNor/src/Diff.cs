/*
 * Defines a value-equal diff record that pairs an Operation with a text span, plus two helpers:
 * one that replaces a range of a list and returns the removed items, and one that takes a
 * substring by begin and end index instead of by length.
 */
using DiffMatchPatch;
using System;
using System.Collections.Generic;

namespace SoldaNor
{
    internal static class CompatibilityExtensions
    {
        public static List<T> Splice<T>(this List<T> input, int start, int count, params T[] objects)
        {
            // For example, a list [a,b,c,d] with start 1, count 2 and objects x gives [a,x,d] and
            // returns [b,c].
            List<T> deletedItems = input.GetRange(start, count);
            input.RemoveRange(start, count);
            input.InsertRange(start, objects);
            return deletedItems;
        }

        public static string JavaSubstring(this string s, int begin, int end)
        {
            // The end index is exclusive: "abcdef" with 1 and 4 gives "bcd".
            return s.Substring(begin, end - begin);
        }
    }

    class Diff
    {
        public Operation operation;
        public string text;
        public Diff(Operation operation, string text)
        {
            this.operation = operation;
            this.text = text;
        }
        public override string ToString()
        {
            // Newlines are shown as the pilcrow sign ¶, so the output stays on one line.
            string prettyText = this.text.Replace('\n', '\u00b6');
            return "Diff(" + this.operation.ToString() + ",\"" + prettyText + "\")";
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Diff diff = obj as Diff;
            if (diff == null)
            {
                return false;
            }

            return (diff.operation == this.operation) && (diff.text == this.text);
        }

        public bool Equals(Diff obj)
        {
            if (obj == null)
            {
                return false;
            }

            return (obj.operation == this.operation) && (obj.text == this.text);
        }

        public override int GetHashCode()
        {
            // Built from the same two fields that Equals compares, so equal diffs hash alike.
            return this.text.GetHashCode() ^ this.operation.GetHashCode();
        }
    }
}
