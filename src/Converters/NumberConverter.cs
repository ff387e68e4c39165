using System;
using System.Globalization;
using Xamarin.Forms;

namespace PoutryApps.Converters
{
    /// <summary>
    /// Shows a number as invariant text and reads typed text back into the bound number type;
    /// empty or unreadable text gives null for a nullable type, else zero.
    /// </summary>
    public class NumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var numberType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (decimal.TryParse(value as string, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
            {
                return System.Convert.ChangeType(number, numberType, CultureInfo.InvariantCulture);
            }
            return numberType == targetType ? Activator.CreateInstance(numberType) : null;
        }
    }
}
