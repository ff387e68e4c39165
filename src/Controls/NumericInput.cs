/*
 * An entry that undoes any change whose text does not parse as a number in the current culture.
 */
using System.Globalization;
using Xamarin.Forms;

namespace PoutryApps.Controls
{
    /// <summary>
    /// Entry that takes only a whole number, or a decimal one when AllowFraction is set.
    /// </summary>
    public class NumericInput : Entry
    {
        /// <summary>
        /// Defaults to false, so only whole numbers pass unless a page sets it.
        /// </summary>
        public static readonly BindableProperty AllowFractionProperty =
            BindableProperty.Create(nameof(AllowFraction), typeof(bool), typeof(NumericInput), false);

        public bool AllowFraction
        {
            get => (bool)GetValue(AllowFractionProperty);
            set => SetValue(AllowFractionProperty, value);
        }

        public NumericInput()
        {
            // The numeric keyboard is only a hint, so typed or pasted text is still checked in
            // OnTextChanged.
            Keyboard = Keyboard.Numeric;
            TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is accepted so the user can clear the field.
            if (string.IsNullOrEmpty(e.NewTextValue)) return;
            var isValid = AllowFraction
                ? decimal.TryParse(e.NewTextValue, NumberStyles.Number, CultureInfo.CurrentCulture, out _)
                : long.TryParse(e.NewTextValue, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out _);
            // Setting Text raises TextChanged again with the earlier text. Typing 12a reverts to
            // 12, and a whole number above 9223372036854775807 fails long parsing and also
            // reverts.
            if (!isValid) Text = e.OldTextValue;
        }
    }
}
