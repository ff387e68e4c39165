/*
 * One static helper that removes accent marks from text through Unicode decomposition.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace PoutryApps.Common
{
    public static class RemoveSignalCommon
    {
        /// <summary>
        /// Strips Vietnamese diacritics (đ/Đ become d/D) for accent-insensitive search.
        /// </summary>
        public static string RemoveSign4VietnameseString(string str)
        {
            // FormD splits a letter such as ố into o plus combining marks, which this filter
            // drops. A null str throws here.
            var chars = str.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                .ToArray();
            // đ and Đ have no decomposition, so they survive the filter and are replaced by hand;
            // Đông becomes Dong.
            return new string(chars).Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
        }
    }
}
