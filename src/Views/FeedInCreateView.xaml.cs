/*
 * Builds a view model that holds a reference to this page, then makes it the data source for the
 * page's XAML bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedInCreateView : ContentPage
    {
        FeedInCreateViewModel _feedInCreateViewModel;
        public FeedInCreateView()
        {
            InitializeComponent();

            _feedInCreateViewModel = new FeedInCreateViewModel(this);

            // Bindings declared in the XAML resolve against this view model once it is assigned
            // here.
            BindingContext = _feedInCreateViewModel;
        }
    }
}
