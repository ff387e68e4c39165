/*
 * Page that binds a FeedListViewModel and asks it to load more data when the list's last item
 * scrolls into view, skipping that while the view model is busy or the list is null or empty.
 */
using PoutryApps.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedListView : ContentPage
	{
		FeedListViewModel _feedListViewModel;
		public FeedListView()
		{
			InitializeComponent();
			// The view model is handed this page instance.
			_feedListViewModel = new FeedListViewModel(this);
			BindingContext = _feedListViewModel;
		}

		private async void OnItemAppearing(object sender, ItemVisibilityEventArgs args)
		{
			var feedlistViewModel = BindingContext as FeedListViewModel;
			if(feedlistViewModel.FeedList == null)
			{
				return;
			}
			if (feedlistViewModel.IsBusy || feedlistViewModel.FeedList.Count == 0)
			{
				return;
			}
			// With one item, FeedList[0] is also the last item, so no load starts.
			if (args.Item == feedlistViewModel.FeedList[0])
			{
				return;
			}
			if (feedlistViewModel.FeedList != null && args.Item == feedlistViewModel.FeedList[feedlistViewModel.FeedList.Count - 1])
			{
				await feedlistViewModel.LoadData();
			}
		}
		private void OnItemDisappearing(object sender, EventArgs args)
		{
			var feedlistViewModel = BindingContext as FeedListViewModel;
			if (feedlistViewModel != null && feedlistViewModel.FeedList.Count == 0)
			{
				feedlistViewModel.FeedList.Clear();
			}

		}
	}
}
