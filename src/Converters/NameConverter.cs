/*
 * Value converter applying invariant-culture title casing in both directions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PoutryApps.Converters
{
    /// <summary>
    /// Writes a person's or company's name with each word capitalised.
    /// </summary>
    public class NameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToTitleCase leaves all-capital words alone, so green ABC farm becomes Green ABC
            // Farm. Non-string values pass unchanged.
            return value is string name ? CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text sent back through a binding gets the same title casing.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
