/*
 * Popup page whose code-behind loads its compiled XAML layout, then binds it to a new
 * feed-creation view model that receives this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

using PoutryApps.ViewModels.Feed;
using PoutryApps.Views.Feed;

namespace PoutryApps.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedCreatePopupView : PopupPage
    {
        public FeedCreatePopupView()
        {
            InitializeComponent();
            // The view model gets a reference to this popup page.
            BindingContext = new FeedCreateViewModel(this);
        }
    }
}
