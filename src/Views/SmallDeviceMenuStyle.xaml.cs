/*
 * Loads a resource dictionary from its compiled XAML and exposes one instance that callers can
 * share.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmallDeviceMenuStyle : ResourceDictionary
    {
        public SmallDeviceMenuStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built once, when the type is first used, so every caller gets the same dictionary.
        /// </summary>
        public static SmallDeviceMenuStyle SharedInstance { get; } = new SmallDeviceMenuStyle();
    }
}
