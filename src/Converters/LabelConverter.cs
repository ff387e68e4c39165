/*
 * Value converter that cuts list previews to 50 characters.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PoutryApps.Converters
{
    /// <summary>
    /// Shortens a long text to a preview for list rows.
    /// </summary>
    public class LabelConverter : IValueConverter
    {
        private const int MaxLength = 50;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A 60-character string becomes its first 50 characters plus ..., 53 in all. Null,
            // non-string values and shorter text pass unchanged.
            return value is string text && text.Length > MaxLength ? text.Substring(0, MaxLength) + "..." : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value as given, so a cut preview is not restored.
            return value;
        }
    }
}
