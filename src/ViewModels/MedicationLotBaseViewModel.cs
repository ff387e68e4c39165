/*
 * Holds the form logic shared by medication lot screens: pass-through properties over a
 * MedicationLotModel, a medication list loaded in the background, and a medication chosen through
 * a search popup. A "MedicationFiltered" message from any MedicationListSearchViewModel sets
 * SelectedMedication, whose setter copies the medication's Guid and name into the lot model, or
 * blanks them when the value is null. The editing constructor also waits for the list to load and
 * then preselects the medication whose Guid matches the lot's. IsModelValid requires a lot number
 * and a chosen medication.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views.Medication.MedicationDetail;

namespace PoutryApps.ViewModels
{
    public class MedicationLotBaseViewModel : BaseViewModel, IModelValidation
    {
        protected readonly IMedicationLotService _medicationLotService;
        protected readonly IMedicationService _medicationService;
        private MedicationLotModel _medicationLotModel;
        private List<MedicationModel> _medicationList;
        private MedicationModel _selectedMedication;

        public MedicationLotBaseViewModel(Page page) : base(page)
        {
            _medicationLotService = AppContainer.Resolve<IMedicationLotService>();
            _medicationService = AppContainer.Resolve<IMedicationService>();

            MedicationLotModel = new MedicationLotModel();

            // Both constructors listen for the popup's choice.
            MessagingCenter.Subscribe<MedicationListSearchViewModel, MedicationModel>(this, "MedicationFiltered", (medicationSearchViewModel, medicationModel) =>
            {
                OnMedicationFiltered(medicationModel);
            });

            // The list loads off the UI thread, so MedicationList stays null until the fetch
            // finishes and remains null if it fails.
            Task.Run(async () =>
            {
                await LoadMedicationList(true);
            });
        }

        /// <summary>
        /// A message from any search popup reaches every subscribed lot form, and a null medication
        /// clears the selection.
        /// </summary>
        private void OnMedicationFiltered(MedicationModel medicationModel)
        {
            SelectedMedication = medicationModel;
        }

        public MedicationLotBaseViewModel(Page page, MedicationLotModel medicationLotModel, int iterator) : base(page, iterator)
        {
            _medicationLotService = AppContainer.Resolve<IMedicationLotService>();
            _medicationService = AppContainer.Resolve<IMedicationService>();

            // The given model is kept instead of a new one, so the pass-through properties show
            // the existing lot's values.
            MedicationLotModel = medicationLotModel;
            MessagingCenter.Subscribe<MedicationListSearchViewModel, MedicationModel>(this, "MedicationFiltered", (medicationSearchViewModel, medicationModel) => OnMedicationFiltered(medicationModel));

            Task.Run(async () =>
            {
                await LoadMedicationList(false);
                // Preselection runs only after the load. If no medication matches the lot's Guid,
                // FirstOrDefault returns null and the setter blanks MedicationGuid and
                // MedicationName in the model.
                if (MedicationList != null && MedicationList.Count > 0)
                {
                    SelectedMedication = MedicationList.FirstOrDefault(m => m.Guid == medicationLotModel.MedicationGuid);
                }
            });
        }

        public MedicationLotModel MedicationLotModel
        {
            get => _medicationLotModel;
            set => _medicationLotModel = value;
        }

        public string Guid
        {
            get { return MedicationLotModel.Guid; }
            set
            {
                MedicationLotModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string LotNumber
        {
            get { return MedicationLotModel.LotNumber; }
            set
            {
                MedicationLotModel.LotNumber = value;
                OnPropertyChanged(nameof(LotNumber));
            }
        }

        public string MedicationGuid
        {
            get { return MedicationLotModel.MedicationGuid; }
            set
            {
                MedicationLotModel.MedicationGuid = value;
                OnPropertyChanged(nameof(MedicationGuid));
            }
        }

        public string MedicationName
        {
            get { return MedicationLotModel.MedicationName; }
            set
            {
                MedicationLotModel.MedicationName = value;
                OnPropertyChanged(nameof(MedicationName));
            }
        }

        public bool IsFinished
        {
            get { return MedicationLotModel.IsFinished; }
            set
            {
                MedicationLotModel.IsFinished = value;
                OnPropertyChanged(nameof(IsFinished));
            }
        }

        public List<MedicationModel> MedicationList
        {
            get => _medicationList;
            set
            {
                _medicationList = value;
                OnPropertyChanged(nameof(MedicationList));
            }
        }

        public MedicationModel SelectedMedication
        {
            get => _selectedMedication;
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication));
                // Writing through the MedicationGuid and MedicationName properties keeps the lot
                // model and the bound fields in step; null writes empty strings, which
                // IsModelValid then rejects as no medication chosen.
                if (value != null)
                {
                    MedicationGuid = value.Guid;
                    MedicationName = value.MedicationName;
                }
                else
                {
                    MedicationGuid = string.Empty;
                    MedicationName = string.Empty;
                }
            }
        }

        public ICommand ShowPopupCommand => new Command(OnShowPopup);

        private async void OnShowPopup()
        {
            // The choice comes back only through the "MedicationFiltered" message handled above,
            // not as a return value.
            await Page.Navigation.PushPopupAsync(new MedicationSearchView(), true);
        }

        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(LotNumber))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_LotNumberEmpty"), "Ok");
                return false;
            }

            // Checks the Guid rather than SelectedMedication, so a lot whose model already holds a
            // Guid passes even before the list has loaded.
            if (string.IsNullOrEmpty(MedicationGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_MedicationNotSelected"), "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches every medication; a failure goes to the exception handler and leaves
        /// MedicationList unchanged, which is null on the first load.
        /// </summary>
        private async Task LoadMedicationList(bool isCreate)
        {
            try
            {
                IsBusy = true;

                MedicationList = await _medicationService.GetMedicationsAsync();
            }
            catch (System.Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Runs after a failure as well, so IsBusy never stays set.
                IsBusy = false;
            }
        }
    }
}
