/*
 * Shows the feed price standards for the farm stored in settings and keeps the list in step with
 * the create and detail pages. The list is loaded once on a background task at construction and
 * again on each refresh. After that, MessagingCenter messages from the create and detail view
 * models add, replace or remove entries locally instead of reloading. Selecting an entry opens a
 * detail page with a clone of the entry and its index. That index is how edits and deletions find
 * their row again.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views.Feed.FeedPrice;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed.FeedPrice
{
    public class FeedPriceStandardListViewModel : BaseViewModel
    {
        private readonly IFeedPriceStandardService _feedPriceStandardService;
        private readonly ISettingService _settingService;
        private FeedPriceStandardModel _selectedFeedPriceStandard;
        private ObservableCollection<FeedPriceStandardModel> _feedPriceStandards;

       

        public FeedPriceStandardListViewModel(Page page) : base(page)
        {
            _feedPriceStandardService = AppContainer.Resolve<IFeedPriceStandardService>();
            _settingService = AppContainer.Resolve<ISettingService>();

            // The farm is read once at construction, so a later change in settings is not seen by
            // this instance.
            FarmGuid = _settingService.FarmGuidSetting;

            // Subscriptions are made before the first load. Any message that arrives while
            // FeedPriceStandards is still null falls back to a full refresh in its handler.
            MessagingCenter.Subscribe<FeedPriceStandardCreateViewModel, FeedPriceStandardModel>(this, "FeedPriceStandardAdded", (feedPriceViewModel, feedPriceStandardModel) => { OnFeedPriceStandardAdded(feedPriceStandardModel); });
            MessagingCenter.Subscribe<FeedPriceStandardDetailViewModel, FeedPriceStandardModel>(this, "FeedPriceStandardEdited", (feedPriceViewModel, feedPriceStandardModel) => { OnFeedPriceStandardEdited(feedPriceViewModel, feedPriceStandardModel); });
            MessagingCenter.Subscribe<FeedPriceStandardDetailViewModel, FeedPriceStandardModel>(this, "FeedPriceStandardDeleted", (feedPriceViewModel, feedPriceStandardModel) => { OnFeedPriceStandardDeleted(feedPriceViewModel, feedPriceStandardModel); });

            Task.Run(async () =>
            {
                await OnStartup();
            });
        }

        public string FarmGuid { get; set; }

        public FeedPriceStandardModel SelectedFeedPriceStandard
        {
            get { return _selectedFeedPriceStandard; }
            set
            {
                _selectedFeedPriceStandard = value;
                OnPropertyChanged("SelectedFeedPriceStandard");

                // Setting the selection to null does not navigate. OnItemSelected sets it to null
                // after navigating, which re-enters this setter without navigating again.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public ObservableCollection<FeedPriceStandardModel> FeedPriceStandards
        {
            get { return _feedPriceStandards; }
            set
            {
                _feedPriceStandards = value;
                OnPropertyChanged("FeedPriceStandards");
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        private async void OnAddCommand()
        {
            // Ignored while a load is running.
            if(!IsBusy)
            await _navigationService.NavigateToAsync(Page, new FeedPriceStandardCreateView());
        }

        public ICommand RefreshCommand => new Command(OnRefresh);

        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;

                await LoadListData();
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));

                await LoadListData();
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// With no connection the current list is kept as it is. Otherwise it is replaced by a new
        /// collection built from the service result.
        /// </summary>
        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                var feedPriceStandards = await _feedPriceStandardService.GetFeedPriceStandardsByHouseGuid(FarmGuid);

                FeedPriceStandards = new ObservableCollection<FeedPriceStandardModel>(feedPriceStandards);
            }
        }

        private void OnFeedPriceStandardAdded(FeedPriceStandardModel feedPriceStandardModel)
        {
            if(FeedPriceStandards == null)
            {
                OnRefresh();
                return;
            }

            // Appended at the end without a duplicate check; a later reload replaces the whole
            // list.
            FeedPriceStandards.Add(feedPriceStandardModel);
        }

        private void OnFeedPriceStandardEdited(FeedPriceStandardDetailViewModel feedPriceStandardDetailViewModel, FeedPriceStandardModel feedPriceStandardModel)
        {
            if (FeedPriceStandards == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the index captured when the detail page opened, and out-of-range values,
            // including -1 for an item that was not found, are ignored. Example: with 3 rows,
            // Iterator 2 replaces the last row and Iterator 3 does nothing.
            if (feedPriceStandardDetailViewModel.Iterator >= 0 && feedPriceStandardDetailViewModel.Iterator < FeedPriceStandards.Count)
            {
                FeedPriceStandards[feedPriceStandardDetailViewModel.Iterator] = feedPriceStandardModel;
            }
        }

        private void OnFeedPriceStandardDeleted(FeedPriceStandardDetailViewModel feedPriceStandardDetailViewModel, FeedPriceStandardModel feedPriceStandardModel)
        {
            if (FeedPriceStandards == null)
            {
                OnRefresh();
                return;
            }

            if (feedPriceStandardDetailViewModel.Iterator >= 0 && feedPriceStandardDetailViewModel.Iterator < FeedPriceStandards.Count)
            {
                // Removal is by index, so the row removed is whichever one sits at Iterator when
                // the message arrives.
                FeedPriceStandards.RemoveAt(feedPriceStandardDetailViewModel.Iterator);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedFeedPriceStandard != null)
            {
                // The index and a clone are passed, so edits on the detail page do not change the
                // listed item until an edited message replaces it at that index.
                var iterator = FeedPriceStandards.IndexOf(SelectedFeedPriceStandard);
                var view = new FeedPriceStandardDetailView();
                var viewModel = new FeedPriceStandardDetailViewModel(view, SelectedFeedPriceStandard.Clone(), iterator);
                view.BindingContext = viewModel;

                await _navigationService.NavigateToAsync(Page, view);

                // Reset after navigation so that selecting the same entry again raises a change.
                SelectedFeedPriceStandard = null;
            }
        }
    }
}
