/*
 * Backs a popup that lets the user pick a medication, optionally limited to one medication type.
 * Data is fetched in the background into a cached list. Typing a search key filters that cache by
 * name without further service calls, and refresh reloads the cache. OK publishes the selected
 * medication, which may be null, as a "MedicationFiltered" message and closes the popup; Cancel
 * closes it without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MedicationListSearchViewModel : BaseViewModel
    {
        private readonly IMedicationService _medicationService;
        /// <summary>
        /// At startup, null or 0 loads every medication; refresh also treats negative ids as no
        /// filter.
        /// </summary>
        private readonly int? _medicationTypeId;
        /// <summary>
        /// Starts empty rather than null, so filtering before the load finishes gives an empty
        /// result instead of throwing.
        /// </summary>
        private List<MedicationModel> _originalMedicationList = new List<MedicationModel>();
        private ObservableCollection<MedicationModel> _filteredMedicationList;
        private MedicationModel _selectedMedication;
        private string _medicationSearchKey;

        public MedicationListSearchViewModel(Page page, int? medicationTypeId = null) : base(page)
        {
            _medicationService = AppContainer.Resolve<IMedicationService>();
            _medicationTypeId = medicationTypeId;

            // Loading runs in the background, so the cached list stays empty and the filtered list
            // null until it finishes, and may stay so when offline.
            Task.Run(async () =>
            {
                await OnStartup();
            });
        }

        /// <summary>
        /// Example: the key "AMO" matches the name "Amoxil" because both sides are lower-cased
        /// before Contains, and an empty key matches every cached item.
        /// </summary>
        public string MedicationSearchKey
        {
            get => _medicationSearchKey;
            set
            {
                _medicationSearchKey = value;
                // Filtering uses the cached list and makes no server call. Before the list has
                // loaded nothing matches, and a null key or name is treated as empty.
                FilteredMedicationList = new ObservableCollection<MedicationModel>(_originalMedicationList.Where(m => (m.MedicationName ?? string.Empty).ToLower().Contains((MedicationSearchKey ?? string.Empty).ToLower())));
                OnPropertyChanged(nameof(MedicationSearchKey));
            }
        }

        public ObservableCollection<MedicationModel> FilteredMedicationList
        {
            get => _filteredMedicationList;
            set
            {
                _filteredMedicationList = value;
                OnPropertyChanged(nameof(FilteredMedicationList));
            }
        }

        public MedicationModel SelectedMedication
        {
            get => _selectedMedication;
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication));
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

        private void OnCancel()
        {
            // The returned task is not awaited, so the popup closes in the background.
            Page.Navigation.PopPopupAsync(true);
        }

        private void OnOk()
        {
            // A null selection is sent as well, and the lot form that receives it then clears its
            // chosen medication.
            MessagingCenter.Send(this, "MedicationFiltered", SelectedMedication);
            Page.Navigation.PopPopupAsync(true);
        }

        /// <summary>
        /// Called through Task.Run from the constructor, so it runs on a worker thread and raises
        /// its property changes from there.
        /// </summary>
        private async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));

                if (_connectionService.IsConnected)
                {
                    if (_medicationTypeId == null || _medicationTypeId == 0)
                    {
                        // For the unfiltered case, startup uses GetMedicationsAsync while refresh
                        // uses GetMedicationsFromServerAsync; the filtered case calls the same
                        // method in both.
                        _originalMedicationList = await _medicationService.GetMedicationsAsync();
                    }
                    else
                    {
                        _originalMedicationList = await _medicationService.GetMedicationsByTypeIdAsync(_medicationTypeId.Value);
                    }
                    
                    // Shows the full list, ignoring any search key that was typed before loading
                    // finished.
                    FilteredMedicationList = new ObservableCollection<MedicationModel>(_originalMedicationList);
                }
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

        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;

                if (_connectionService.IsConnected)
                {
                    if (_medicationTypeId == null || _medicationTypeId <= 0)
                    {
                        _originalMedicationList = await _medicationService.GetMedicationsFromServerAsync();
                    }
                    else
                    {
                        _originalMedicationList = await _medicationService.GetMedicationsByTypeIdAsync(_medicationTypeId.Value);
                    }
                    // Refresh also shows the full reloaded list, so any current filter disappears
                    // from view even though MedicationSearchKey keeps its text.
                    FilteredMedicationList = new ObservableCollection<MedicationModel>(_originalMedicationList);
                }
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
    }
}
