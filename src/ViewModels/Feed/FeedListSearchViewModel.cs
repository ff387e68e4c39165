/*
 * Backs a popup that lists feeds page by page, filters them by a typed search key and returns the
 * chosen feed. Pages are fetched from the feed service with the current list length as the skip
 * offset, so LoadData either fills an empty list with the first page or appends the next one.
 * Feeds created from this popup arrive as "FeedAdded" messages and are put at the top and
 * selected. OK sends SelectedFeed as "FeedFiltered" and closes the popup.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views.Feed;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed
{
    public class FeedListSearchViewModel : BaseViewModel
    {
        #region Services
        private readonly IFeedService _feedService;
        #endregion

        #region FIELDS
        private ObservableCollection<FeedModel> _filteredFeedList;
        private FeedModel _selectedFeed;
        private string _feedSearchKey;
        /// <summary>
        /// Counter bumped on each search key change; a pending search applies its result only while
        /// its own number is still the latest.
        /// </summary>
        private int _searchVersion;
        #endregion

        #region Constructors
        public FeedListSearchViewModel(Page page) : base(page)
        {
            _feedService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedService>();

            MessagingCenter.Subscribe<FeedCreateViewModel, FeedModel>
                (this, "FeedAdded", (feedCreateViewModel, feedModel) =>
                {
                    OnFeedAdded(feedModel);
                });

            Task.Run(async () =>
            {
                await OnStartup();
            });
        }
        #endregion

        #region PROPERTIES
        public string FeedSearchKey
        {
            get
            {
                return _feedSearchKey;
            }
            set
            {
                _feedSearchKey = value;
                OnPropertyChanged(nameof(FeedSearchKey));

                // After a pause in typing, a fetch starts from offset 0 with the current key and
                // its result replaces the list, unless a newer key was typed meanwhile.
                int version = Interlocked.Increment(ref _searchVersion);
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    if (version != Volatile.Read(ref _searchVersion))
                        return;

                    ObservableCollection<FeedModel> feedModels = await FetchFeedsFromApi(0);
                    // Checked again after the fetch because a request can outlast the next
                    // keystroke. Example: typing "a" stamps version 1 and its fetch starts after
                    // 500 ms; if "ab" is typed before it returns, the counter is 2 and the result
                    // for "a" is dropped.
                    if (version != Volatile.Read(ref _searchVersion))
                        return;

                    FilteredFeedList = feedModels;

                });
            }
        }

        public ObservableCollection<FeedModel> FilteredFeedList
        {
            get
            {
                // When nothing is loaded, a new empty collection is returned without being stored,
                // so callers never see null and LoadData reads Count as 0.
                return _filteredFeedList ?? new ObservableCollection<FeedModel>();
            }
            set
            {
                _filteredFeedList = value;
                OnPropertyChanged(nameof(FilteredFeedList));
            }
        }

        public FeedModel SelectedFeed
        {
            get
            {
                return _selectedFeed;
            }
            set
            {
                _selectedFeed = value;
                OnPropertyChanged(nameof(SelectedFeed));
            }
        }
        #endregion

        #region COMMANDS
        public ICommand ShowFeedPopupCommand
        {
            get
            {
                return new Command(OnShowFeedPopup);
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(OnRefresh);
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return new Command(OnOk);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(OnCancel);
            }
        }
        #endregion

        #region COMMAND HANDLERS
        /// <summary>
        /// Puts the new feed first and selects it, so pressing OK right away returns it.
        /// </summary>
        private void OnFeedAdded(FeedModel feedModel)
        {
            if (FilteredFeedList == null)
            {
                OnRefresh();
            }
            else
            {
                FilteredFeedList.Insert(0, feedModel);
                SelectedFeed = feedModel;
                return;
            }
        }

        private async void OnShowFeedPopup()
        {
            await Page.Navigation.PushPopupAsync(new FeedCreatePopupView());
        }

        private void OnCancel()
        {
            Page.Navigation.PopPopupAsync();
        }

        /// <summary>
        /// SelectedFeed may be null if nothing was picked; subscribers to "FeedFiltered" receive it
        /// as is.
        /// </summary>
        private void OnOk()
        {
            MessagingCenter.Send<FeedListSearchViewModel, FeedModel>
                (this, "FeedFiltered", SelectedFeed);

            Page.Navigation.PopPopupAsync();
        }

        private async Task OnStartup()
        {
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            await LoadData();
        }

        /// <summary>
        /// Empties the list first so LoadData takes the first-page branch and refetches from offset
        /// 0 with the current search key.
        /// </summary>
        private async void OnRefresh()
        {
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            FilteredFeedList = new ObservableCollection<FeedModel>();
            await LoadData();
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Paging rule: skip equals the number of feeds already shown. Example: with 20 feeds
        /// listed, the next call asks for skip 20 and appends the result; with none listed, the
        /// first page replaces the list.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                if (_connectionService.IsConnected)
                {
                    if (FilteredFeedList.Count == 0)
                    {
                        FilteredFeedList = await FetchFeedsFromApi(FilteredFeedList.Count);
                        return;
                    }

                    ObservableCollection<FeedModel> feedModels = await FetchFeedsFromApi(FilteredFeedList.Count);

                    foreach (var feedModel in feedModels)
                    {
                        FilteredFeedList.Add(feedModel);
                    }
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                // IsBusy stays true for one more second after every load, including failed ones.
                await Task.Delay(1000);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads FeedSearchKey at call time, so paging and refresh keep the active filter.
        /// </summary>
        private async Task<ObservableCollection<FeedModel>> FetchFeedsFromApi(int skip)
        {
            var feeds = await _feedService.GetFeedsAsync(skip, FeedSearchKey);
            return new ObservableCollection<FeedModel>(feeds);
        }
        #endregion
    }
}
