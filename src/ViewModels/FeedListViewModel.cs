/*
 * Shows the feed catalogue with paging, search and updates from the feed create and edit screens.
 * Every fetch goes through FetchFeedsFromApi, which passes the current FeedSearchKey and a skip
 * count. LoadData uses the number of rows already held as that skip, so the first call fills the
 * list and later calls append the next page. Startup and refresh both end in LoadData; a refresh
 * empties the list first. The FeedAdded, FeedEdited and FeedDeleted messages patch the collection
 * in place, and selecting a row opens the edit screen with SelectedFeed.Clone() and its index.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels.Feed;
using PoutryApps.Views.Feed;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedListViewModel : BaseViewModel
    {
        private readonly IFeedService _feedService;
        private FeedModel _selectedFeed;
        private string _feedSearchKey;
        private ObservableCollection<FeedModel> _feedList;

        /// <summary>
        /// Constructor
        /// </summary>
        public FeedListViewModel(Page page) : base(page)
        {
            _feedService = AppContainer.Resolve<IFeedService>();
            // Starts empty rather than null, so the first LoadData sees Count 0 and assigns the
            // first page.
            _feedList = new ObservableCollection<FeedModel>();

            MessagingCenter.Subscribe<FeedCreateViewModel, FeedModel>(this, "FeedAdded", (feedCreateViewModel, feedModel) =>
            {
                OnFeedAdded(feedModel);
            });

            MessagingCenter.Subscribe<FeedUpdateViewModel, FeedModel>(this, "FeedEdited", (feedDetailViewModel, feedModel) =>
            {
                OnFeedEdited(feedDetailViewModel, feedModel);
            });

            MessagingCenter.Subscribe<FeedUpdateViewModel, FeedModel>(this, "FeedDeleted", (feedDetailViewModel, feedModel) =>
            {
                OnFeedDeleted(feedDetailViewModel, feedModel);
            });

            // Runs after the constructor has returned; the loading dialog and IsBusy are set from
            // the background task.
            Task.Run(async () =>
            {
                await OnStartup();
            });
        }

        /// <summary>
        /// Toolbar item add command
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new Command(OnAddCommand);
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(OnRefresh);
            }
        }

        public string FeedSearchKey
        {
            get
            {
                return _feedSearchKey;
            }
            set
            {
                _feedSearchKey = value;
                OnPropertyChanged("FeedSearchKey");

                // Each keystroke starts its own fetch from skip 0. Throttle is applied to a task
                // observable that has a single value, so it only delays that value by 500 ms.
                // Responses for a search key that is no longer current are discarded.
                string searchKey = value;
                Task.Run(async () =>
                {
                    // FetchFeedsFromApi reads FeedSearchKey when it starts, and by then the
                    // property already holds the new value, so the request uses the key just
                    // typed.
                    ObservableCollection<FeedModel> tempFeedList = await FetchFeedsFromApi(0)
                        .ToObservable()
                        .Throttle(TimeSpan.FromMilliseconds(500));

                    if (searchKey == _feedSearchKey)
                        this.FeedList = tempFeedList;
                });
            }
        }

        public ObservableCollection<FeedModel> FeedList
        {
            get
            {
                return _feedList;
            }
            set
            {
                _feedList = value;
                OnPropertyChanged("FeedList");
            }
        }

        /// <summary>
        /// Feed model that selected
        /// </summary>
        public FeedModel SelectedFeed
        {
            get
            {
                return _selectedFeed;
            }
            set
            {
                _selectedFeed = value;
                OnPropertyChanged("SelectedFeed");

                if(value != null)
                {
                    OnItemSelected();
                }
            }
        }

        /// <summary>
        /// Startup does not clear FeedList; a refresh clears it so the list reloads from the
        /// start.
        /// </summary>
        private async Task OnStartup()
        {
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            await LoadData();
        }

        /// <summary>
        /// Refresh list
        /// </summary>
        private async void OnRefresh()
        {
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            FeedList = new ObservableCollection<FeedModel>();
            await LoadData();
        }

        private async void OnAddCommand()
        {
            if (IsBusy)
                return;

            FeedCreateView feedCreatePage = new FeedCreateView();
            await _navigationService.NavigateToAsync(Page, feedCreatePage);
        }

        /// <summary>
        /// The skip for each fetch is the current row count. Example: with 20 feeds shown, the next
        /// call asks for skip 20 and adds each returned feed to the same collection; with 0 shown,
        /// the result replaces the collection instead.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                // Offline, this returns at once, but finally still waits one second before
                // clearing IsBusy.
                if (!_connectionService.IsConnected)
                    return;

                if (FeedList.Count == 0)
                {
                    FeedList = await FetchFeedsFromApi(FeedList.Count);
                    return;
                }

                ObservableCollection<FeedModel> feedListResponse = await FetchFeedsFromApi(FeedList.Count);

                foreach (var feedModel in feedListResponse)
                {
                    FeedList.Add(feedModel);
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                //Delay to smooth loading
                await Task.Delay(1000);
                IsBusy = false;
            }
        }

        private async Task<ObservableCollection<FeedModel>> FetchFeedsFromApi(int skip)
        {
            ObservableCollection<FeedModel> data = new ObservableCollection<FeedModel>(await _feedService.GetFeedsAsync(skip, FeedSearchKey));
            return data;
        }

        private void OnFeedAdded(FeedModel feedModel)
        {
            if(FeedList == null)
            {
                OnRefresh();
                return;
            }
            // Appends at the end; no sorting is applied here.
            FeedList.Add(feedModel);
        }

        private void OnFeedEdited(FeedUpdateViewModel feedDetailViewModel, FeedModel feedModel)
        {
            if (FeedList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the index captured when the edit screen was opened. An out-of-range
            // index leaves the list unchanged.
            if (feedDetailViewModel.Iterator >= 0 && feedDetailViewModel.Iterator < FeedList.Count)
            {
                FeedList[feedDetailViewModel.Iterator] = feedModel;
            }
        }

        private void OnFeedDeleted(FeedUpdateViewModel feedDetailViewModel, FeedModel feedModel)
        {
            if (FeedList == null)
            {
                OnRefresh();
                return;
            }

            if (feedDetailViewModel.Iterator >= 0 && feedDetailViewModel.Iterator < FeedList.Count)
            {
                FeedList.RemoveAt(feedDetailViewModel.Iterator);
            }
        }

        /// <summary>
        /// Item selected handler
        /// </summary>
        private async void OnItemSelected()
        {
            if (SelectedFeed != null)
            {
                // The position is read before navigating so FeedEdited and FeedDeleted can address
                // this row.
                int elementIterator = FeedList.IndexOf(SelectedFeed);

                FeedDetailView feedDetailPage = new FeedDetailView();
                FeedUpdateViewModel feedDetailViewModel = new FeedUpdateViewModel(feedDetailPage, SelectedFeed.Clone(), elementIterator);

                // The BindingContext is set before navigation, so the page is bound to the edit
                // view model, which holds SelectedFeed.Clone() and the index.
                feedDetailPage.BindingContext = feedDetailViewModel;
                await _navigationService.NavigateToAsync(Page, feedDetailPage);

                // Clearing passes null through the setter, so OnItemSelected does not run again.
                SelectedFeed = null;
            }
        }
    }
}
