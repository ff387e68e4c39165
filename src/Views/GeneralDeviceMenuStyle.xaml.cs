/*
 * Provides a XAML-compiled resource dictionary, with one shared instance that pages can reuse.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralDeviceMenuStyle : ResourceDictionary
    {
        public static GeneralDeviceMenuStyle SharedInstance { get; } = new GeneralDeviceMenuStyle();
        public GeneralDeviceMenuStyle()
        {
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
