using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedMenuView : ContentPage
	{
        private FeedMenuViewModel _feedMenuViewModel;
		public FeedMenuView ()
		{
            InitializeComponent();
            _feedMenuViewModel = new FeedMenuViewModel(this);
            // The XAML's button commands and its IsEnabled binding resolve against this view
            // model.
            BindingContext = _feedMenuViewModel;
        }
	}
}
