/*
 * Builds the registration page's whole visual tree in code instead of markup. A label becomes the
 * navigation title view, and a vertical stack gets labeled text, date, address and picker rows
 * plus a button bar, all wrapped in a scroll view. Each helper binds its control to a property
 * path on the page's binding context, so values move through bindings rather than event handlers.
 * Styles are looked up by key through one shared lookup, and text comes from SharedResources.
 */
using Xamarin.Forms;
using PoutrySharedViewModels.Languages;

namespace PoutryApps.Views
{
    public partial class RegistrationView : ContentPage
    {
        /// <summary>
        /// Children are added in display order. The address editor's binding path must match the
        /// binding context's property name exactly as written, "Adress".
        /// </summary>
        private void InitializeComponent()
        {
            var titleLabel = new Label
            {
                Text = SharedResources.str_InvitationConfirmation,
                Style = GetStyle("LabelStyle"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            NavigationPage.SetTitleView(this, titleLabel);

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10),
                Style = GetStyle("StackLayoutStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            mainLayout.Children.Add(CreateHeaderLabel(SharedResources.str_RegistrationInformation));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_FullName, "FullName"));
            mainLayout.Children.Add(CreateDateRow(SharedResources.str_DateOfBirth, "BirthDay", "BirthMonth", "BirthYear"));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_IdentityNumber, "IdentityNo"));
            mainLayout.Children.Add(CreateDateRow(SharedResources.str_IdentityDate, "IdentityDay", "IdentityMonth", "IdentityYear"));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_IdentityProvider, "IdentityProvider"));

            var addressLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            addressLayout.Children.Add(CreateFieldLabel(SharedResources.str_PermanentAddress));
            var addressEditor = new Editor
            {
                Style = GetStyle("EditorStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges
            };
            addressEditor.SetBinding(Editor.TextProperty, "Adress");
            addressLayout.Children.Add(addressEditor);
            mainLayout.Children.Add(addressLayout);

            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_PhoneNumber, "PhoneNo"));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_Email, "Email"));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_JobTitle, "JobTitle"));
            mainLayout.Children.Add(CreateHeaderLabel(SharedResources.str_RegistrationConfirmation));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_FarmName, "FarmName"));
            mainLayout.Children.Add(CreateEntryRow(SharedResources.str_CustomerCode, "CustomerNo"));
            mainLayout.Children.Add(CreatePickerRow(SharedResources.str_Country, SharedResources.str_SelectACountry, "Countries", "SelectedCountry"));
            mainLayout.Children.Add(CreatePickerRow(SharedResources.str_Province, SharedResources.str_SelectAProvince, "Provinces", "SelectedProvince"));
            mainLayout.Children.Add(CreatePickerRow(SharedResources.str_District, SharedResources.str_SelectADistrict, "Districts", "SelectedDistrict"));
            mainLayout.Children.Add(CreatePickerRow(SharedResources.str_Ward, SharedResources.str_SelectAWard, "Wards", "SelectedWard"));

            var buttonLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            buttonLayout.Children.Add(CreateButton(SharedResources.str_Submit, "SubmitButton", "SubmitCommand"));
            buttonLayout.Children.Add(CreateButton(SharedResources.str_Cancel, "DeleteButton", "CancelCommand"));
            mainLayout.Children.Add(buttonLayout);

            var scrollView = new ScrollView { Content = mainLayout };
            Content = scrollView;
        }

        private Style GetStyle(string key)
        {
            // Page resources are checked first, so a style defined on the page overrides an
            // application-level style with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // The application dictionary's indexer throws if the key is missing. The cast throws
            // if the value is not a Style.
            return (Style)Application.Current.Resources[key];
        }

        private Label CreateHeaderLabel(string text)
        {
            return new Label
            {
                Text = text,
                VerticalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                Style = GetStyle("LabelStyle")
            };
        }

        private Label CreateFieldLabel(string text)
        {
            return new Label
            {
                Text = text,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetStyle("LabelStyle")
            };
        }

        private Entry CreateEntry(string path, bool numeric)
        {
            var entry = new Entry
            {
                Style = GetStyle("EntryStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entry.SetBinding(Entry.TextProperty, path);
            if (numeric)
            {
                entry.Keyboard = Keyboard.Numeric;
            }
            return entry;
        }

        private StackLayout CreateEntryRow(string labelText, string path)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(CreateFieldLabel(labelText));
            row.Children.Add(CreateEntry(path, false));
            return row;
        }

        /// <summary>
        /// A date is entered as three numeric entries separated by "/" labels, each bound to its
        /// own path. For example, 5/3/1990 sets three separate values.
        /// </summary>
        private StackLayout CreateDateRow(string labelText, string dayPath, string monthPath, string yearPath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(CreateFieldLabel(labelText));
            row.Children.Add(CreateEntry(dayPath, true));
            row.Children.Add(CreateFieldLabel("/"));
            row.Children.Add(CreateEntry(monthPath, true));
            row.Children.Add(CreateFieldLabel("/"));
            row.Children.Add(CreateEntry(yearPath, true));
            return row;
        }

        private StackLayout CreatePickerRow(string labelText, string title, string itemsPath, string selectedPath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(CreateFieldLabel(labelText));
            var picker = new Picker
            {
                Title = title,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetStyle("PickerStyle")
            };
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath);
            // Every item in the four picker sources must expose LocationName, because that
            // property supplies the displayed text.
            picker.ItemDisplayBinding = new Binding("LocationName");
            row.Children.Add(picker);
            return row;
        }

        private Button CreateButton(string text, string styleKey, string commandPath)
        {
            var button = new Button
            {
                Text = text,
                Style = GetStyle(styleKey)
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            // Both buttons enable and disable together through the binding context's IsEnabled
            // property.
            button.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            button.HorizontalOptions = LayoutOptions.FillAndExpand;
            return button;
        }
    }
}
