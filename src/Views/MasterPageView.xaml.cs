/*
 * Code-behind for a content page whose layout comes entirely from compiled XAML.
 */
using PoutryApps.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageView : ContentPage {
        public MasterPageView()
        {
            // Builds the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
