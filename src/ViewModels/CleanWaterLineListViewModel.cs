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
    public class CleanWaterLineListViewModel : PoutryAppViewModel
    {
        /// <summary>
        /// Resolved once from the app container and used only for list loads.
        /// </summary>
        private readonly ICleanWaterLineService _cleanWaterLineService;

        /// <summary>
        /// Backing field for the HouseGuid override; only the base class sets it, and the list
        /// shows records for this house only.
        /// </summary>
        private string _selectedHouseGuid;
        private ObservableCollection<CleanWaterLineModel> _cleanWaterLineList;
        private CleanWaterLineModel _selectedCleanWaterLine;

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanWaterLineListViewModel"/> class.
        /// </summary>
        /// <param name="page">The current page.</param>
        public CleanWaterLineListViewModel(Page page) : base(page)
        {
            this._cleanWaterLineService = AppContainer.Resolve<ICleanWaterLineService>();

            // Added records come from the create view model; edited and deleted ones come from the
            // detail view model in the medication namespace.
            MessagingCenter.Subscribe<CleanWaterLineCreateViewModel, CleanWaterLineModel>(
                this, "CleanWaterLineAdded",
                (cleanWaterLineViewModel, cleanWaterLineModel) => OnCleanWaterLineAdded(cleanWaterLineModel));

            MessagingCenter.Subscribe<Medication.CleanWaterLine.CleanWaterLineDetailViewModel, CleanWaterLineModel>(
                this, "CleanWaterLineEdited",
                (cleanWaterLineViewModel, cleanWaterLineModel) => OnCleanWaterLineEdited(cleanWaterLineViewModel, cleanWaterLineModel));

            MessagingCenter.Subscribe<Medication.CleanWaterLine.CleanWaterLineDetailViewModel, CleanWaterLineModel>(
                this, "CleanWaterLineDeleted",
                (cleanWaterLineViewModel, cleanWaterLineModel) => OnCleanWaterLineDeleted(cleanWaterLineViewModel, cleanWaterLineModel));

            // The farm house is loaded before the handler is attached and before the first load,
            // so startup uses the selected house. Runs off the UI thread.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // Attached after the first load of farm houses, so that load does not start a
                // second refresh next to OnStartup.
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
            // A change of house replaces the whole list with the records of the new house.
            this.OnRefresh();
        }
        #region properties

        /// <summary>
        /// Gets or sets the list of clean water lines.
        /// </summary>
        public ObservableCollection<CleanWaterLineModel> CleanWaterLineList
        {
            get => _cleanWaterLineList;
            set
            {
                _cleanWaterLineList = value;
                OnPropertyChanged(nameof(CleanWaterLineList));
            }
        }

        /// <summary>
        /// Gets the command to start the add.
        /// </summary>
        public ICommand AddCommand
        {
            // A new Command is built on every get; busy state is checked inside OnAddCommand.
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
        public CleanWaterLineModel SelectedCleanWaterLine
        {
            get => _selectedCleanWaterLine;
            set
            {
                _selectedCleanWaterLine = value;
                OnPropertyChanged(nameof(SelectedCleanWaterLine));

                // Clearing the selection after navigation sets null, and this guard keeps that
                // from opening the detail page again.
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
            // Ignored while a refresh or startup load is running.
            if (!IsBusy)
            {
                var cleanWaterLineView = new CleanWaterLineCreateView();
                await _navigationService.NavigateToAsync(Page, cleanWaterLineView);
            }
        }

        /// <summary>
        /// Called when [clean water line added].
        /// </summary>
        /// <param name="cleanWaterLineModel">The clean water line model.</param>
        private void OnCleanWaterLineAdded(CleanWaterLineModel cleanWaterLineModel)
        {
            // Messages are sent to every subscriber, so records saved for another house are
            // skipped.
            if (cleanWaterLineModel.HouseGuid != HouseGuid)
            {
                return;
            }

            // No list loaded yet: a full reload fetches the new record with the others.
            if (this.CleanWaterLineList == null)
            {
                this.OnRefresh();
                return;
            }

            this.CleanWaterLineList.Add(cleanWaterLineModel);
            // Rebuilt newest first. Example: dates 9, 2 plus a new 7 become 9, 7, 2.
            this.CleanWaterLineList = new ObservableCollection<CleanWaterLineModel>(this.CleanWaterLineList.OrderByDescending(c => c.EventDate).ToList());
        }

        /// <summary>
        /// Called when [clean water line edited].
        /// </summary>
        /// <param name="cleanWaterLineViewModel">The clean water line view model.</param>
        /// <param name="cleanWaterLineModel">The clean water line model.</param>
        private void OnCleanWaterLineEdited(Medication.CleanWaterLine.CleanWaterLineDetailViewModel cleanWaterLineViewModel, CleanWaterLineModel cleanWaterLineModel)
        {
            if (cleanWaterLineModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (this.CleanWaterLineList == null)
            {
                this.OnRefresh();
                return;
            }

            // Iterator is the IndexOf position taken when the row was opened. A value of -1, or
            // one past a shrunken list, is ignored.
            if (cleanWaterLineViewModel.Iterator >= 0 && cleanWaterLineViewModel.Iterator < this.CleanWaterLineList.Count)
            {
                this.CleanWaterLineList[cleanWaterLineViewModel.Iterator] = cleanWaterLineModel;
                // Re-sorted because the edit may have changed EventDate.
                this.CleanWaterLineList = new ObservableCollection<CleanWaterLineModel>(this.CleanWaterLineList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        /// <summary>
        /// Called when [clean water line deleted].
        /// </summary>
        /// <param name="cleanWaterLineViewModel">The clean water line view model.</param>
        /// <param name="cleanWaterLineModel">The clean water line model.</param>
        private void OnCleanWaterLineDeleted(Medication.CleanWaterLine.CleanWaterLineDetailViewModel cleanWaterLineViewModel, CleanWaterLineModel cleanWaterLineModel)
        {
            if (cleanWaterLineModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (this.CleanWaterLineList == null)
            {
                this.OnRefresh();
                return;
            }

            // Removes by stored position, so a reload or re-sort since the detail page opened can
            // shift which row that is.
            if (cleanWaterLineViewModel.Iterator >= 0 && cleanWaterLineViewModel.Iterator < this.CleanWaterLineList.Count)
            {
                this.CleanWaterLineList.RemoveAt(cleanWaterLineViewModel.Iterator);
            }
        }

        /// <summary>
        /// Called when [refresh].
        /// </summary>
        private async void OnRefresh()
        {
            // IsBusy blocks the add command during the load; finally clears it even on failure.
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
                // Shows the loading dialog; IsBusy is never set to true here, so the finally only
                // resets it.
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
            // Skipped with no house or no connection, and the old list is kept. At startup the
            // list stays null, so later messages start a refresh.
            if (!string.IsNullOrEmpty(this.HouseGuid) && this._connectionService.IsConnected)
            {
                var list = await this._cleanWaterLineService.GetCleanWaterLinesAsync(this.HouseGuid);
                // The whole collection is replaced, so the binding sees a single property change.
                this.CleanWaterLineList = new ObservableCollection<CleanWaterLineModel>(list);
            }
        }

        /// <summary>
        /// Called when [item selected].
        /// </summary>
        private async void OnItemSelected()
        {
            if (this.SelectedCleanWaterLine != null)
            {
                // This position travels to the detail view model as Iterator and comes back with
                // the edit and delete messages.
                var position = this.CleanWaterLineList.IndexOf(this.SelectedCleanWaterLine);

                var cleanWaterLineDetailView = new CleanWaterLineDetailView();

                // The detail page gets a clone, so edits made there and not saved leave the listed
                // row as it was.
                var cleanWaterLineViewModel = new Medication.CleanWaterLine.CleanWaterLineDetailViewModel(
                    cleanWaterLineDetailView,
                    this.SelectedCleanWaterLine.Clone(), position);

                cleanWaterLineDetailView.BindingContext = cleanWaterLineViewModel;
                await _navigationService.NavigateToAsync(Page, cleanWaterLineDetailView);
                // Cleared after navigation so the same row can be selected again.
                this.SelectedCleanWaterLine = null;
            }
        }
        #endregion
    }
}
