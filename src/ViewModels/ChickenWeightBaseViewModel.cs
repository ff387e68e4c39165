/*
 * Holds the shared form state and rules for creating and editing chicken weight records. Every
 * bindable property reads and writes directly into one ChickenWeightModel, so that model is
 * exactly what subclasses send to the service. Four sample weights feed AvgWeight, which is
 * recalculated on each change as the rounded mean of the samples above zero. Breedings for the
 * farm house are loaded in the background, and the selection is restored or defaulted.
 * IsModelValid checks the form in a fixed order and shows a dialog for the first failure only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenWeightBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IChickenWeightService _chickenWeightService;
        protected readonly IBreedingService _breedingService;
        protected ChickenWeightModel _chickenWeightModel;

        /// <summary>
        /// These public fields back Breedings and SelectedBreeding; assigning them directly skips
        /// change notification and, for the selection, skips copying BreedingGuid and BreedingName
        /// into the model.
        /// </summary>
        public List<BreedingModel> _breedings;
        public BreedingModel _breeding;

        /// <summary>
        /// Create constructor: it starts with an empty model and loads breedings only after
        /// LoadFarmHouseAsync finishes, because breedings are queried by HouseGuid.
        /// </summary>
        public ChickenWeightBaseViewModel(Page page) : base(page)
        {
            _chickenWeightService = AppContainer.Resolve<IChickenWeightService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();

            _chickenWeightModel = new ChickenWeightModel();
            _ = Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadListBreedings();
            });

        }
        /// <summary>
        /// Edit constructor: it uses the given model and list index, does not load farm houses, and
        /// queries breedings with the model's own HouseGuid so its stored breeding can be
        /// reselected.
        /// </summary>
        public ChickenWeightBaseViewModel(Page page, ChickenWeightModel chickenWeightModel, int iterator) : base(page, iterator)
        {
            _chickenWeightService = AppContainer.Resolve<IChickenWeightService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();
            _chickenWeightModel = chickenWeightModel;

            _ = Task.Run(async () =>
            {
                await LoadListBreedings();
            });
        }
        public string Guid
        {
            get => _chickenWeightModel.Guid;
            set
            {
                _chickenWeightModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }
        /// <summary>
        /// HouseGuid lives on the model, so it is saved with the record and is also the key for the
        /// breeding query.
        /// </summary>
        public override string HouseGuid
        {
            get => _chickenWeightModel.HouseGuid;
            set
            {
                _chickenWeightModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }
        public DateTime EventDate
        {
            get => _chickenWeightModel.EventDate;
            set
            {
                _chickenWeightModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }
        public double FirstAvgWeight
        {
            get => _chickenWeightModel.FirstAvgWeight;
            set
            {
                _chickenWeightModel.FirstAvgWeight = value;
                OnPropertyChanged(nameof(FirstAvgWeight));
                // Every change triggers a recalculation, so setting a sample to 0 removes it
                // from AvgWeight.
                CalculateAvgWeight();
            }
        }
        public double SecondAvgWeight
        {
            get => _chickenWeightModel.SecondAvgWeight;
            set
            {
                _chickenWeightModel.SecondAvgWeight = value;
                OnPropertyChanged(nameof(SecondAvgWeight));
                CalculateAvgWeight();
            }
        }
        public double ThirdAvgWeight
        {
            get => _chickenWeightModel.ThirdAvgWeight;
            set
            {
                _chickenWeightModel.ThirdAvgWeight = value;
                OnPropertyChanged(nameof(ThirdAvgWeight));
                CalculateAvgWeight();
            }
        }
        public double FourthAvgWeight
        {
            get => _chickenWeightModel.FourthAvgWeight;
            set
            {
                _chickenWeightModel.FourthAvgWeight = value;
                OnPropertyChanged(nameof(FourthAvgWeight));
                CalculateAvgWeight();
            }
        }
        /// <summary>
        /// Must be above zero for IsModelValid to pass.
        /// </summary>
        public double HarvestingSize
        {
            get => _chickenWeightModel.HarvestingSize;
            set
            {
                _chickenWeightModel.HarvestingSize = value;
                OnPropertyChanged(nameof(HarvestingSize));
            }
        }
        /// <summary>
        /// Normally written by CalculateAvgWeight; a direct assignment is replaced on the next
        /// sample change.
        /// </summary>
        public double AvgWeight
        {
            get => _chickenWeightModel.AvgWeight;
            set
            {
                _chickenWeightModel.AvgWeight = value;
                OnPropertyChanged(nameof(AvgWeight));
            }
        }
        public string Note
        {
            get => _chickenWeightModel.Note;
            set
            {
                _chickenWeightModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }
        public string BreedingGuid
        {
            get => _chickenWeightModel.BreedingGuid;
            set
            {
                _chickenWeightModel.BreedingGuid = value;
                OnPropertyChanged(nameof(BreedingGuid));
            }
        }
        public string BreedingName
        {
            get => _chickenWeightModel.BreedingName;
            set
            {
                _chickenWeightModel.BreedingName = value;
                OnPropertyChanged(nameof(BreedingName));
            }
        }
        public List<BreedingModel> Breedings
        {
            get => _breedings;
            set
            {
                _breedings = value;
                OnPropertyChanged(nameof(Breedings));
            }
        }
        /// <summary>
        /// Selecting a breeding also writes its Guid and name into the model; selecting null clears
        /// both, which then fails validation.
        /// </summary>
        public BreedingModel SelectedBreeding
        {
            get => _breeding;
            set
            {
                _breeding = value;
                OnPropertyChanged(nameof(SelectedBreeding));
                BreedingGuid = value?.Guid;
                BreedingName = value?.BreedingName;
            }
        }
        /// <summary>
        /// Only samples above zero count toward the divisor. For example, samples 1.2, 0, 1.5 and
        /// 1.6 give 3 items and a sum of 4.3, and 4.3 / 3 = 1.433 rounds to 1.4. All zeros give 0
        /// without dividing.
        /// </summary>
        private void CalculateAvgWeight()
        {
            var items = 0;
            if (FirstAvgWeight > 0) items++;
            if (SecondAvgWeight > 0) items++;
            if (ThirdAvgWeight > 0) items++;
            if (FourthAvgWeight > 0) items++;
            AvgWeight = items == 0 ? 0 : Math.Round((FirstAvgWeight + SecondAvgWeight + ThirdAvgWeight + FourthAvgWeight) / items, 1);
        }

        public async Task LoadListBreedings()
        {
            try
            {
                IsBusy = true;
                if (_connectionService.IsConnected)
                {
                    // The query uses the current HouseGuid; in the create constructor that is
                    // whatever LoadFarmHouseAsync left on the model.
                    Breedings = await _breedingService.GetBreedingsByFarmHouseGuid(HouseGuid);
                    if (Breedings.Count > 0)
                    {
                        // The stored BreedingGuid is reselected when present, as in an edited
                        // record; otherwise the first breeding is chosen. An empty list leaves the
                        // selection unchanged.
                        var selected = Breedings.FirstOrDefault(b => b.Guid == BreedingGuid);
                        if (selected != null)
                        {
                            SelectedBreeding = selected;
                        }
                        else
                        {
                            SelectedBreeding = Breedings[0];
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Checks run in order (farm house, breeding, harvesting size, weights), and the first
        /// failure shows its dialog and returns false, so at most one message is shown per call.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }
            if (string.IsNullOrEmpty(BreedingGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_BreedingNotSelected"), "Ok");
                return false;
            }
            if (HarvestingSize <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidHarvestingSize"), "Ok");
                return false;
            }
            // The samples are summed, so one positive sample is enough; for example 0, 0, 0 and
            // 1.3 passes, while four zeros fail.
            if (FirstAvgWeight + SecondAvgWeight + ThirdAvgWeight + FourthAvgWeight <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidWeight"), "Ok");
                return false;
            }
            return true;
        }
    }
}
