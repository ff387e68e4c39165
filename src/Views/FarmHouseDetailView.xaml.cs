/*
 * Code-behind for a XAML content page whose constructor only builds the controls defined in its
 * markup.
 */
#pragma warning disable CS1591
#pragma warning disable CS0108

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarmHouseDetailView : Xamarin.Forms.ContentPage
    {
        public FarmHouseDetailView ()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent ();
        }
    }
}
