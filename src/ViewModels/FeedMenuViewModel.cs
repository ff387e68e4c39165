/*
 * Serves as the feed section's menu. It has six commands, and each one's handler pushes one feed
 * screen onto the current page through the navigation service: list, feed in, feed out, price
 * standards, inventory or report. Every handler clears IsEnabled, awaits the navigation, then sets
 * IsEnabled back.
 */
using PoutryApps.Views;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace PoutryApps.ViewModels
{
    public class FeedMenuViewModel : BaseViewModel
    {
        public FeedMenuViewModel(Page page) :
            base(page)
        {
        }

        /// <summary>
        /// Each property is expression-bodied, so every read builds a new Command around the same
        /// handler; the handlers keep no state of their own.
        /// </summary>
        public ICommand FeedListCommand => new Command(OnFeedListClicked);
        public ICommand FeedInListCommand => new Command(OnFeedInListClicked);
        public ICommand FeedOutListCommand => new Command(OnFeedOutListClicked);
        public ICommand FeedPriceListCommand => new Command(OnFeedPriceListClicked);
        public ICommand FeedInventoryCommand => new Command(OnFeedInventoryClicked);
        public ICommand FeedReportCommand => new Command(OnFeedReportClicked);


        private async void OnFeedListClicked()
        {
            // IsEnabled is cleared before the await and restored only after NavigateToAsync
            // completes, so it stays false for the whole push; the other five handlers repeat this
            // pattern.
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FeedListView());

            IsEnabled = true;
        }

        private async void OnFeedInListClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FeedInListView());

            IsEnabled = true;
        }

        private async void OnFeedOutListClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FeedOutListView());

            IsEnabled = true;
        }

        private async void OnFeedPriceListClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new Views.Feed.FeedPrice.FeedPriceStandardListView());

            IsEnabled = true;
        }

        private async void OnFeedInventoryClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FeedInventoryView());

            IsEnabled = true;
        }

        private async void OnFeedReportClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new Views.Feed.FeedReport.FeedReportView());

            IsEnabled = true;
        }
    }
}
