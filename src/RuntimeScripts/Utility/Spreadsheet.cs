/*
 * Parses a comma separated TextAsset into a heading-to-column dictionary and a jagged array of
 * rows, then serves typed reads of single cells. Every typed getter goes through GetValue, which
 * yields the caller's default for an unknown heading, an out-of-range row, a short row or an empty
 * cell. Each parse also falls back to that default on failure. Until ParseFile succeeds, every
 * getter returns its default.
 */
using system=System;
using collections=System.Collections;
using generic = System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class Spreadsheet
    {
        public string _fileName;
        /// <summary>
        /// Maps a heading to its column; for repeated headings the first column wins.
        /// </summary>
        public generic.Dictionary<string, int> _headings;
        public string[][] _datas;

        #region Set/Get
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)]get { return _fileName;}}
        #endregion
        #region Public
        /// <summary>
        /// Read a comma separated text: the first line holds the headings, each further line one row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ParseFile(TextAsset inTextFile)
        {
            // On failure the previous file name, headings and rows are kept.
            if (inTextFile == null || string.IsNullOrEmpty(inTextFile.text)) return false;
            _fileName = inTextFile.name;
            // Lines are split before quotes are read, so a quoted cell cannot span lines.
            string[] lines = inTextFile.text.Replace("\r\n", "\n").Split('\n');
            // The first non-blank line is the heading row; e.g. text "\n\nA,B\n1,2" gives first =
            // 2 and one data row.
            int first = system.Array.FindIndex(lines, l => l.Trim().Length > 0);
            if (first < 0) return false;
            LoadHeadings(lines[first]);
            var rows = new generic.List<string[]>();
            // Blank lines are dropped, so row numbers count only non-blank data lines.
            for (int i = first + 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                    rows.Add(SplitLine(lines[i]));
            }
            _datas = rows.ToArray();
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNumRows() { return _datas == null ? 0 : _datas.Length; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHeadingIndex(string inHeading)
        {
            int index;
            // Returns -1 before parsing and for a null or unknown heading; lookup is
            // case-sensitive.
            return _headings != null && inHeading != null && _headings.TryGetValue(inHeading, out index) ? index : -1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(string inHeading, int inRow, string inDefaultVal) { return GetValue(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(int inHeadingIndex, int inRow, string inDefaultVal)
        {
            // GetNumRows is checked before _datas is indexed, and a column past a short row's end
            // gives the default, as does an empty cell.
            if (inHeadingIndex < 0 || inRow < 0 || inRow >= GetNumRows() || inHeadingIndex >= _datas[inRow].Length) return inDefaultVal;
            string value = _datas[inRow][inHeadingIndex];
            return string.IsNullOrEmpty(value) ? inDefaultVal : value;
        }
        /// <summary>
        /// Takes the row first, then the column, with an empty-string default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetString(int inRow, int inHeadingIndex) { return GetValue(inHeadingIndex, inRow, ""); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBool(string inHeading, int inRow, bool inDefaultVal) { return GetBool(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBool(int inHeadingIndex, int inRow, bool inDefaultVal)
        {
            // A null default marks a missing or empty cell.
            string value = GetValue(inHeadingIndex, inRow, null);
            bool result;
            if (value == null) return inDefaultVal;
            // bool.TryParse takes true or false in any case; "1" and "0" are also read, and
            // anything else, such as "yes", gives the default.
            if (bool.TryParse(value, out result)) return result;
            if (value == "1") return true;
            if (value == "0") return false;
            return inDefaultVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInt(string inHeading, int inRow, int inDefaultVal) { return GetInt(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInt(int inHeadingIndex, int inRow, int inDefaultVal)
        {
            int result;
            // A null value fails TryParse, giving the default; invariant culture with Integer
            // style allows a sign and surrounding spaces but no group separators.
            return int.TryParse(GetValue(inHeadingIndex, inRow, null), system.Globalization.NumberStyles.Integer, system.Globalization.CultureInfo.InvariantCulture, out result) ? result : inDefaultVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetFloat(string inHeading, int inRow, float inDefaultVal) { return GetFloat(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetFloat(int inHeadingIndex, int inRow, float inDefaultVal)
        {
            float result;
            // With invariant culture, "2.5" reads as 2.5 on every locale, and exponents such as
            // "1e3" are accepted.
            return float.TryParse(GetValue(inHeadingIndex, inRow, null), system.Globalization.NumberStyles.Float, system.Globalization.CultureInfo.InvariantCulture, out result) ? result : inDefaultVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetFloat(int inRow, int inHeadingIndex) { return GetFloat(inHeadingIndex, inRow, 0f); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public type GetEnum<type>(string inHeading, int inRow, type inDefaultVal) { return GetEnum(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public type GetEnum<type>(int inHeadingIndex, int inRow, type inDefaultVal)
        {
            string value = GetValue(inHeadingIndex, inRow, null);
            object result;
            // Non-enum types always get the default. The name is trimmed and matched ignoring
            // case, and Enum.TryParse also accepts numeric text, so "3" gives the value 3 even if
            // no member has it.
            if (value == null || !typeof(type).IsEnum || !system.Enum.TryParse(typeof(type), value.Trim(), true, out result)) return inDefaultVal;
            return (type)result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 GetVector2(string inHeading, int inRow, Vector2 inDefaultVal) { return GetVector2(GetHeadingIndex(inHeading), inRow, inDefaultVal); }
        /// <summary>
        /// A vector cell holds "x;y" (or "x,y" in quotes), optionally in brackets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 GetVector2(int inHeadingIndex, int inRow, Vector2 inDefaultVal)
        {
            string value = GetValue(inHeadingIndex, inRow, null);
            if (value == null) return inDefaultVal;
            // Only the outer brackets and spaces are trimmed before splitting on either separator;
            // e.g. "(1.5; 2)" becomes "1.5" and " 2", and Float style accepts the leading space,
            // giving (1.5, 2).
            string[] parts = value.Trim('(', ')', ' ').Split(';', ',');
            float x, y;
            var culture = system.Globalization.CultureInfo.InvariantCulture;
            // Anything but exactly two numbers, such as "1;2;3", gives the default.
            if (parts.Length != 2 || !float.TryParse(parts[0], system.Globalization.NumberStyles.Float, culture, out x) || !float.TryParse(parts[1], system.Globalization.NumberStyles.Float, culture, out y)) return inDefaultVal;
            return new Vector2(x, y);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadHeadings(string line)
        {
            // A new dictionary on each call replaces the previous headings.
            _headings = new generic.Dictionary<string, int>();
            string[] headings = SplitLine(line);
            for (int i = 0; i < headings.Length; i++)
            {
                // Empty headings are skipped and duplicates keep their first column; e.g.
                // "Name,,Name,Cost" maps Name to 0 and Cost to 3.
                if (headings[i].Length > 0 && !_headings.ContainsKey(headings[i]))
                    _headings.Add(headings[i], i);
            }
        }

        // Cells are separated by commas; a cell in double quotes may hold commas, and "" stands for one quote.
        static string[] SplitLine(string inLine)
        {
            var cells = new generic.List<string>();
            var cell = new system.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < inLine.Length; i++)
            {
                char c = inLine[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote adds one quote and skips the second.
                    if (c == '"' && i + 1 < inLine.Length && inLine[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else cell.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { cells.Add(cell.ToString().Trim()); cell.Clear(); }
                else cell.Append(c);
            }
            // The last cell is always added, so a trailing comma gives a final empty cell.
            // Trimming also strips spaces inside quotes at a cell's edges, and an unclosed quote
            // takes the rest of the line.
            cells.Add(cell.ToString().Trim());
            return cells.ToArray();
        }
        #endregion
    }
}
