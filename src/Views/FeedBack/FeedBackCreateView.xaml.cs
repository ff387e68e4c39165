/*
 * Code-behind for a compiled XAML page that builds its controls, then binds them to a feedback
 * view model holding this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels.FeedBack;

namespace PoutryApps.Views.FeedBack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBackCreateView : ContentPage
    {
        public FeedBackCreateView()
        {
            InitializeComponent();
            BindingContext = new FeedBackCreateViewModel(this);
        }
    }
}
