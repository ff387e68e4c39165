/*
 * Wraps a MedicationModel for editing forms: each bindable property reads and writes straight
 * through to the wrapped model and raises its own change notification. One constructor starts from
 * a new, empty model. The other takes an existing model plus an iterator, which it hands to the
 * base class, for editing an entry that is already in a list. IsModelValid checks the required
 * fields in order and shows a failure dialog for the first one that is missing. Subclasses use the
 * medication service resolved here for their save and delete calls.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MedicationBaseViewModel : BaseViewModel, IModelValidation
    {
        protected readonly IMedicationService _medicationService;
        private MedicationModel _medicationModel;

        public MedicationBaseViewModel(Page page)
            : base(page)
        {
            _medicationService = AppContainer.Resolve<IMedicationService>();
            // Every pass-through property dereferences the model, so it has to be set before the
            // view binds and reads any of them.
            MedicationModel = new MedicationModel();
        }

        public MedicationBaseViewModel(Page page, MedicationModel medicationModel, int iterator)
            : base(page, iterator)
        {
            _medicationService = AppContainer.Resolve<IMedicationService>();
            MedicationModel = medicationModel;
        }

        /// <summary>
        /// Replacing the model raises no change notification, so bound fields keep showing the old
        /// values until each pass-through setter is called again.
        /// </summary>
        public MedicationModel MedicationModel
        {
            get => _medicationModel;
            set => _medicationModel = value;
        }

        public string Guid
        {
            get { return MedicationModel.Guid; }
            set
            {
                MedicationModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string MedicationName
        {
            get { return MedicationModel.MedicationName; }
            set
            {
                MedicationModel.MedicationName = value;
                OnPropertyChanged(nameof(MedicationName));
            }
        }

        public string MainIngredient
        {
            get { return MedicationModel.MainIngredient; }
            set
            {
                MedicationModel.MainIngredient = value;
                OnPropertyChanged(nameof(MainIngredient));
            }
        }

        public string Company
        {
            get { return MedicationModel.Company; }
            set
            {
                MedicationModel.Company = value;
                OnPropertyChanged(nameof(Company));
            }
        }

        public int MedicationTypeId
        {
            get { return MedicationModel.MedicationTypeId; }
            set
            {
                MedicationModel.MedicationTypeId = value;
                OnPropertyChanged(nameof(MedicationTypeId));
            }
        }

        public string TypeOfMedication
        {
            get { return MedicationModel.TypeOfMedication; }
            set
            {
                MedicationModel.TypeOfMedication = value;
                OnPropertyChanged(nameof(TypeOfMedication));
            }
        }

        /// <summary>
        /// True only when a vaccine type is set and greater than zero, so null and 0 both count as
        /// "not a vaccine". Setting it makes the medication a vaccine (medication type 2, the type
        /// the vaccine schedule offers) or not.
        /// </summary>
        public bool IsVaccine
        {
            get => VaccineTypeId != null && VaccineTypeId > 0;
            set
            {
                MedicationTypeId = value ? 2 : 0;
                // Worked case: IsVaccine = true gives MedicationTypeId 2 and VaccineTypeId 1, so
                // the getter then returns true. False gives 0 and null. Both fields raise their
                // own notifications before IsVaccine does.
                VaccineTypeId = value ? 1 : (int?)null;
                OnPropertyChanged(nameof(IsVaccine));
            }
        }

        public int? VaccineTypeId
        {
            get { return MedicationModel.VaccineTypeId; }
            set
            {
                MedicationModel.VaccineTypeId = value;
                OnPropertyChanged(nameof(VaccineTypeId));
            }
        }

        public string TypeOfVaccine
        {
            get { return MedicationModel.TypeOfVaccine; }
            set
            {
                MedicationModel.TypeOfVaccine = value;
                OnPropertyChanged(nameof(TypeOfVaccine));
            }
        }

        /// <summary>
        /// Stops at the first rule that fails, so the user sees one message per attempt; each
        /// failure waits for its dialog to close before returning false.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(MedicationName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_MedicationNameEmpty"), "Ok");
                return false;
            }

            // A type passes if either the text or a positive id is present. For example, empty
            // text with MedicationTypeId 2 passes, but empty text with 0 fails.
            if (string.IsNullOrEmpty(TypeOfMedication) && MedicationTypeId <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_TypeOfMedicationEmptry"), "Ok");
                return false;
            }

            // Company and the vaccine fields are not required by this check.
            if (string.IsNullOrEmpty(MainIngredient))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_MedicationIngredientEmpty"), "Ok");
                return false;
            }

            return true;
        }
    }
}
