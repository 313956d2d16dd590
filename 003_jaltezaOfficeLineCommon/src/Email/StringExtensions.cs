namespace jalteza.OfficeLine.Common.Email
{
    /// <summary>
    /// Pads or cuts text to exactly the given length. For example, "abc" with length 5 and right
    /// alignment gives "  abc".
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Liefert einen <see cref="string"/>, der den Wert von <paramref name="text" /> enthält
        /// und exakt soviele Zeichen enthält wie  <paramref name="length" /> angibt.
        /// Ist <paramref name="text" /> kürzer, so wird so lange das Zeichen ' ' hinzugefügt bis der gewünschte
        /// <paramref name="length" /> erreicht ist. Und je nach <paramref name="alignment" /> wird links- oder rechtsbündig
        /// ausgerichtet.
        /// Ist das  <paramref name="text" /> länger wie <paramref name="length" /> so wird  <paramref name="text" /> auf <paramref name="length" />
        /// abgeschnitten.
        /// </summary>
        public static string TrimAndAlign(this string text, int length, TextAlignment alignment)
        {
            // Null yields a string of spaces only.
            if (text == null)
            {
                return new string(' ', length);
            }

            // Cutting always keeps the start, whatever the alignment.
            if (text.Length > length)
            {
                return text.Substring(0, length);
            }

            if (alignment == TextAlignment.Right)
            {
                return text.PadLeft(length);
            }

            return text.PadRight(length);
        }
    }
}
