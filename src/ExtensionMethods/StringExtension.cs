/*
 * Splits camel or Pascal case text into words by inserting spaces before capitals. Null or empty
 * input gives an empty string.
 */
using System.Text;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class StringExtension
    {
        public static string AddSpaceBeforeCapitalLetter(this string text, bool preserveAcronyms = true)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            StringBuilder stringBuilder = new StringBuilder(text.Length * 2);
            stringBuilder.Append(text[0]);
            for (int index = 1; index < text.Length; index++)
            {
                if (char.IsUpper(text[index]))
                {
                    // A space goes before a capital that follows anything other than a space or a
                    // capital. With preserveAcronyms it also goes before the last capital of a run
                    // followed by lower case, so "HTMLParser" becomes "HTML Parser".
                    if ((text[index - 1] != ' ' && !char.IsUpper(text[index - 1])) || 
                        (preserveAcronyms && char.IsUpper(text[index - 1]) && index < text.Length - 1 && !char.IsUpper(text[index + 1])))
                        stringBuilder.Append(' ');
                }
                stringBuilder.Append(text[index]);
            }

            return stringBuilder.ToString();
        }
    }
}
