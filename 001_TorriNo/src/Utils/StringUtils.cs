/*
 * Strips accents by decomposing the text, dropping combining marks and recomposing the rest; null,
 * empty or whitespace-only input returns "".
 */
using System;
using System.Text;
using System.Globalization;

namespace TorriNo.Utils
{
    public static class StringUtils
    {
        public static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }

            // FormD splits "é" into "e" plus a combining acute accent, a NonSpacingMark that the
            // loop drops, leaving "e".
            String normalizedString = text.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in normalizedString)
            {
                UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
