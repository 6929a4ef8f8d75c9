/*
 * String extensions that replace only the first or the last occurrence of a search text, returning
 * the input unchanged when it is absent.
 */
namespace HelperLibrary
{
    public static class StringHelper
    {
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            var pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            // "abcabc" with search "b" and replace "X" gives "aXcabc" here, and "abcaXc" from
            // ReplaceLast.
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static string ReplaceLast(this string text, string search, string replace)
        {
            var pos = text.LastIndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
    }
}
