/*
 * Popup page code-behind that passes itself to a new FeedListSearchViewModel as its binding
 * context and keeps a single tapped-cell highlight. Tapping a cell colours it and resets the
 * previously highlighted cell to white. When the last item of FilteredFeedList scrolls into view,
 * and the view model is not busy, it asks the view model to load more data.
 */
using PoutryApps.ViewModels.Feed;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedListSearchView : PopupPage
    {
        public FeedListSearchView()
        {
            InitializeComponent();
            BindingContext = new FeedListSearchViewModel(this);
        }

        /// <summary>
        /// Holds the one highlighted cell, null until the first tap, so the next tap can reset its
        /// colour.
        /// </summary>
        ViewCell lastCell;

        private void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                ViewCell viewCell = (ViewCell)sender;
                // Tapping the same cell again skips the reset, so it stays highlighted.
                if (lastCell != null && lastCell != viewCell)
                {
                    lastCell.View.BackgroundColor = Color.FromHex("#ffffff");
                }

                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#00436e");
                    // Updated only when the cell has a View, because a later tap resets
                    // lastCell.View.
                    lastCell = viewCell;
                }
            }
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs args)
        {
            FeedListSearchViewModel viewModel = BindingContext as FeedListSearchViewModel;
            if (viewModel.FilteredFeedList == null)
            {
                return;
            }

            // If we're already loading or there is nothing in the list,
            // it's not worth attempting to load more.
            if (viewModel.IsBusy || viewModel.FilteredFeedList.Count == 0)
                return;

            // Check if this is the first item
            if (args.Item == viewModel.FilteredFeedList[0])
                return;

            // Check if this is the last item
            if (viewModel.FilteredFeedList != null && args.Item == viewModel.FilteredFeedList[viewModel.FilteredFeedList.Count - 1])
            {
                // With a one-item list, the first-item check returns before this point, so loading
                // starts only when a list of at least two items shows its last one.
                await viewModel.LoadData();
            }
        }

        void OnItemDisappearing(object sender, System.EventArgs args)
        {
            FeedListSearchViewModel viewModel = BindingContext as FeedListSearchViewModel;
            if (viewModel != null && viewModel.FilteredFeedList.Count == 0)
            {
                //clear items
                viewModel.FilteredFeedList.Clear();
            }
        }
    }
}
