using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// This view model connects the data with the ui.
    /// </summary>
    public class ChickenWeightListViewModel : PoutryAppViewModel
    {
        /// <summary>
        /// Service used for list loads, resolved once from the app container when the view model is
        /// built.
        /// </summary>
        private readonly IChickenWeightService _chickenWeightService;

        private ObservableCollection<ChickenWeightModel> _chickenWeightList;
        private ChickenWeightModel _selectedChickenWeight;
        /// <summary>
        /// Backing field for the HouseGuid override; only the base class sets it, and the list
        /// shows records for this house only.
        /// </summary>
        private string _selectedHouseGuid;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChickenWeightListViewModel"/> class.
        /// </summary>
        /// <param name="page">The current page.</param>
        public ChickenWeightListViewModel(Page page) : base(page)
        {
            this._chickenWeightService = AppContainer.Resolve<IChickenWeightService>();

            // Messages from the create and update pages keep this list in step without a reload.
            // Each handler skips a record whose house differs from the current one.
            MessagingCenter.Subscribe<ChickenWeightCreateViewModel, ChickenWeightModel>(
                this, "ChickenWeightAdded",
                (chickenWeightViewModel, chickenWeightModel) => OnChickenWeightAdded(chickenWeightModel));

            MessagingCenter.Subscribe<ChickenWeightUpdateViewModel, ChickenWeightModel>(
                this, "ChickenWeightEdited",
                (chickenWeightViewModel, chickenWeightModel) => OnChickenWeightEdited(chickenWeightViewModel, chickenWeightModel));

            MessagingCenter.Subscribe<ChickenWeightUpdateViewModel, ChickenWeightModel>(
                this, "ChickenWeightDeleted",
                (chickenWeightViewModel, chickenWeightModel) => OnChickenWeightDeleted(chickenWeightViewModel, chickenWeightModel));

            // The farm house is loaded before the handler is attached and before the first load,
            // so LoadListData already has a HouseGuid at startup. Runs off the UI thread, so the
            // constructor returns before any data is in.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // Attached after the first LoadFarmHouseAsync, so that call does not start a
                // refresh alongside OnStartup.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;

                await this.OnStartup();
            });
        }

        /// <summary>
        /// Called when [farm house selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            // A change of house reloads the whole list for the new HouseGuid.
            this.OnRefresh();
        }
        #region properties

        /// <summary>
        /// Gets or sets the list of chicken weights.
        /// </summary>
        public ObservableCollection<ChickenWeightModel> ChickenWeightList
        {
            get => _chickenWeightList;
            set
            {
                _chickenWeightList = value;
                OnPropertyChanged(nameof(ChickenWeightList));
            }
        }

        /// <summary>
        /// Gets the command to start the add.
        /// </summary>
        public ICommand AddCommand
        {
            // A new Command is built on every get; it carries no can-execute rule, so busy state
            // is checked inside the handler.
            get { return new Command(OnAddCommand); }
        }

        /// <summary>
        /// Gets the command to refresh the list.
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return new Command(OnRefresh); }
        }

        /// <summary>
        /// Gets or sets the house unique identifier.
        /// </summary>
        /// <value>
        /// The house unique identifier.
        /// </value>
        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set => _selectedHouseGuid = value;
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public ChickenWeightModel SelectedChickenWeight
        {
            get => _selectedChickenWeight;
            set
            {
                _selectedChickenWeight = value;
                OnPropertyChanged(nameof(SelectedChickenWeight));

                // Setting null at the end of OnItemSelected clears the list highlight, and this
                // guard stops that from opening the detail page again.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Called when [add command].
        /// </summary>
        private async void OnAddCommand()
        {
            // While a load is running, taps on add are ignored rather than queued.
            if (!IsBusy)
            {
                var chickenWeightView = new ChickenWeightView();
                await _navigationService.NavigateToAsync(Page, chickenWeightView);
            }
        }

        /// <summary>
        /// Called when [chicken weight added].
        /// </summary>
        /// <param name="chickenWeightModel">The chicken weight model.</param>
        private void OnChickenWeightAdded(ChickenWeightModel chickenWeightModel)
        {
            // A record saved for another house is dropped here, because the list holds only the
            // current house.
            if (chickenWeightModel.HouseGuid != HouseGuid)
            {
                return;
            }

            // With no list loaded yet, the record is not added by hand; a full reload fetches it
            // along with the rest.
            if (this.ChickenWeightList == null)
            {
                this.OnRefresh();
                return;
            }

            this.ChickenWeightList.Add(chickenWeightModel);
            // Replacing the collection, not just adding to it, keeps the newest-first order.
            // Example: dates 5, 3 plus a new 4 become 5, 4, 3.
            this.ChickenWeightList = new ObservableCollection<ChickenWeightModel>(this.ChickenWeightList.OrderByDescending(c => c.EventDate).ToList());
        }

        /// <summary>
        /// Called when [chicken weight edited].
        /// </summary>
        /// <param name="chickenWeightViewModel">The chicken weight view model.</param>
        /// <param name="chickenWeightModel">The chicken weight model.</param>
        private void OnChickenWeightEdited(ChickenWeightUpdateViewModel chickenWeightViewModel, ChickenWeightModel chickenWeightModel)
        {
            if (chickenWeightModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (this.ChickenWeightList == null)
            {
                this.OnRefresh();
                return;
            }

            // Iterator is the position the record had when it was opened, taken from IndexOf. It
            // may be -1, or stale if the list was reloaded since; out-of-range edits are ignored.
            if (chickenWeightViewModel.Iterator >= 0 && chickenWeightViewModel.Iterator < this.ChickenWeightList.Count)
            {
                this.ChickenWeightList[chickenWeightViewModel.Iterator] = chickenWeightModel;
                // Re-sorted because an edit may have moved the EventDate past its neighbours.
                this.ChickenWeightList = new ObservableCollection<ChickenWeightModel>(this.ChickenWeightList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        /// <summary>
        /// Called when [chicken weight deleted].
        /// </summary>
        /// <param name="chickenWeightViewModel">The chicken weight view model.</param>
        /// <param name="chickenWeightModel">The chicken weight model.</param>
        private void OnChickenWeightDeleted(ChickenWeightUpdateViewModel chickenWeightViewModel, ChickenWeightModel chickenWeightModel)
        {
            if (chickenWeightModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (this.ChickenWeightList == null)
            {
                this.OnRefresh();
                return;
            }

            // Removes by stored position, not by Guid, so it relies on the list order being
            // unchanged since the detail page opened.
            if (chickenWeightViewModel.Iterator >= 0 && chickenWeightViewModel.Iterator < this.ChickenWeightList.Count)
            {
                this.ChickenWeightList.RemoveAt(chickenWeightViewModel.Iterator);
            }
        }

        /// <summary>
        /// Called when [refresh].
        /// </summary>
        private async void OnRefresh()
        {
            // IsBusy blocks the add command while the load runs, and finally always clears it,
            // even if the load fails.
            try
            {
                this.IsBusy = true;
                await this.LoadListData();
            }
            catch (Exception ex)
            {
                await this._exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Called when [startup].
        /// </summary>
        /// <returns></returns>
        private async Task OnStartup()
        {
            try
            {
                // The loading dialog is shown here; IsBusy was never set to true in this method,
                // so the finally only resets it.
                this._dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                await this.LoadListData();
            }
            catch (Exception e)
            {
                await this._exceptionHandlerService.HandleException(e);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the list data.
        /// </summary>
        /// <returns></returns>
        private async Task LoadListData()
        {
            // Nothing loads with no house selected or no connection, and the old list is kept. At
            // startup it stays null, so the message handlers fall back to a refresh.
            if (!string.IsNullOrEmpty(this.HouseGuid) && this._connectionService.IsConnected)
            {
                var list = await this._chickenWeightService.GetChickenWeightsAsync(this.HouseGuid);
                // A new collection, so the binding sees one property change, not one per item.
                this.ChickenWeightList = new ObservableCollection<ChickenWeightModel>(list);
            }
        }

        /// <summary>
        /// Called when [item selected].
        /// </summary>
        private async void OnItemSelected()
        {
            if (this.SelectedChickenWeight != null)
            {
                // This position is passed on as Iterator and later used by the edit and delete
                // handlers to find the row again.
                var position = this.ChickenWeightList.IndexOf(this.SelectedChickenWeight);

                var chickenWeightDetailView = new ChickenWeightDetailView();

                // The detail page works on a clone, so unsaved edits do not change the row shown
                // in the list.
                var chickenWeightViewModel = new ChickenWeightUpdateViewModel(
                    chickenWeightDetailView,
                    this.SelectedChickenWeight.Clone(), position);

                chickenWeightDetailView.BindingContext = chickenWeightViewModel;
                await _navigationService.NavigateToAsync(Page, chickenWeightDetailView);
                // Cleared after navigation so the same row can be tapped again.
                this.SelectedChickenWeight = null;
            }
        }
        #endregion
    }
}
