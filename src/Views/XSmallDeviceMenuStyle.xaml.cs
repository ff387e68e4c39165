/*
 * Holds compiled XAML resources in a dictionary, with one shared copy built when the class first
 * loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XSmallDeviceMenuStyle : ResourceDictionary
    {

        /// <summary>
        /// Each caller of SharedInstance gets this same object rather than a new one.
        /// </summary>
        public static XSmallDeviceMenuStyle SharedInstance { get; } = new XSmallDeviceMenuStyle();

        /// <summary>
        /// InitializeComponent fills the dictionary from its paired XAML markup.
        /// </summary>
        public XSmallDeviceMenuStyle() { InitializeComponent(); }
    }
}
