using System;
using System.Text.RegularExpressions;

namespace MultipleSearchReplace
{
    class NearHelper
    {
        /// <summary>
        /// Replaces allowed in this unregistered copy. The resource text says so: "The trial
        /// version is limited to 5 only Replaces".
        /// </summary>
        private const int MAX_REPLACES = 5;

        private static int nearLine = 0;

        /// <summary>
        /// Replaces made in this process. It only grows: the replace loops add one per replace,
        /// and no assignment can lower it.
        /// </summary>
        public static int NearLine
        {
            get { return nearLine; }
            set
            {
                if (value > nearLine) nearLine = value;
            }
        }

        /// <summary>
        /// True once the replace limit is reached: the replace loops stop then, and the
        /// please-buy window is shown.
        /// </summary>
        public static bool NearMatch()
        {
            return nearLine >= MAX_REPLACES;
        }

        /// <summary>
        /// The NEAR operator: the match at index counts when the term's near_value occurs at most
        /// near_val chars, words or lines (near_type; unknown types count chars) away from it.
        /// The distance is what lies between the two: the characters, the words (runs of word
        /// characters) or the line breaks. Adjacent or overlapping texts are 0 apart, so "cat"
        /// and "dog" in "cat and dog" are 5 chars, 1 word or 0 lines apart. The near text is
        /// compared literally and case-sensitively; an empty one never matches.
        /// </summary>
        public static bool IsNearMatch(string text, SearchTerm term, int index)
        {
            string near = term.near_value;
            if (string.IsNullOrEmpty(near) || index < 0 || index > text.Length) return false;

            int matchEnd = index + MatchLength(text, term.value, index);

            int pos = text.IndexOf(near, StringComparison.Ordinal);
            while (pos >= 0)
            {
                string between = "";
                if (pos + near.Length <= index)
                {
                    between = text.Substring(pos + near.Length, index - pos - near.Length);
                }
                else if (pos >= matchEnd)
                {
                    between = text.Substring(matchEnd, pos - matchEnd);
                }

                if (Distance(between, term.near_type) <= term.near_val) return true;

                pos = text.IndexOf(near, pos + 1, StringComparison.Ordinal);
            }
            return false;
        }

        private static int Distance(string between, int near_type)
        {
            if (near_type == (int)SearchHelper.eNearType.WORDS)
            {
                return Regex.Matches(between, @"\w+").Count;
            }
            if (near_type == (int)SearchHelper.eNearType.LINES)
            {
                int lines = 0;
                foreach (char c in between)
                {
                    if (c == '\n') lines++;
                }
                return lines;
            }
            return between.Length;
        }

        /// <summary>
        /// Length of the match at index, taken as the term's text when it stands there literally
        /// (a plain term), else as what the term's pattern matches there; 0 when neither does.
        /// </summary>
        private static int MatchLength(string text, string value, int index)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            if (index + value.Length <= text.Length
                && string.Compare(text, index, value, 0, value.Length, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return value.Length;
            }
            try
            {
                Match m = new Regex(@"\G(?:" + value + ")", RegexOptions.IgnoreCase | RegexOptions.Multiline).Match(text, index);
                if (m.Success) return m.Length;
            }
            catch (ArgumentException)
            {
            }
            return 0;
        }
    }
}
