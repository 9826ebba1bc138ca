/*
 * Carries a title, a text and a line count for a field, as a Unity property attribute a drawer can
 * read.
 */
using UnityEngine;

namespace TalneRex
{
    public class DescriptionAttribute : PropertyAttribute
    {
        public readonly string title;
        public readonly string text;
        public readonly int lines;

        public DescriptionAttribute(string inTitle, string inText, int inLines)
        {
            title = inTitle;
            text = inText;
            lines = inLines;
        }
    }
}
