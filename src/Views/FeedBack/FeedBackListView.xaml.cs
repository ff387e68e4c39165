/*
 * Builds the page's XAML controls, then binds them to a feedback list view model.
 */
using PoutryApps.ViewModels.FeedBack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.FeedBack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBackListView : ContentPage
    {
        public FeedBackListView()
        {
            InitializeComponent();
            // Set after InitializeComponent so the controls exist first; the view model also
            // receives this page.
            BindingContext = new FeedBackListViewModel(this);
        }
    }
}
