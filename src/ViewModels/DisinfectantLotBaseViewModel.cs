/*
 * Base for the create and detail screens of a disinfectant lot. It holds the lot being edited in
 * DisinfectantLotModel, fetches the disinfectants to choose from, and checks the form before a
 * save. Picking an entry from DisinfectantList copies its Guid and name into the model, and
 * IsModelValid then requires both a lot number and that Guid. Derived view models call
 * IsModelValid before saving and then use the lot service held here.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Shared fields and validation of the disinfectant lot forms; properties write straight
    /// through to DisinfectantLotModel.
    /// </summary>
    public class DisinfectantLotBaseViewModel : BaseViewModel, IModelValidation
    {
        #region Fields
        /// <summary>
        /// Protected so the create and detail view models can create, edit and delete through it;
        /// this class only resolves it.
        /// </summary>
        protected readonly IDisinfectantLotService _disinfectantLotService;
        protected readonly IDisinfectantService _disinfectantService;

        private List<DisinfectantModel> _disinfectantList;
        private DisinfectantModel _selectedDisinfectant;
        #endregion

        #region Constructors
        /// <summary>
        /// Create-mode constructor: starts with an empty model and loads the disinfectant choices
        /// in the background, with nothing preselected.
        /// </summary>
        public DisinfectantLotBaseViewModel(Page page) : base(page)
        {
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _disinfectantService = AppContainer.Resolve<IDisinfectantService>();

            DisinfectantLotModel = new DisinfectantLotModel();

            // Not awaited, so the constructor returns before DisinfectantList is set, and the
            // picker fills in once the load ends.
            Task.Run(async () =>
            {
                await LoadDisinfectantList();
            });
        }

        /// <summary>
        /// Edit-mode constructor. The iterator is handed to the base and later read back as
        /// Iterator by the list screens to find the row to replace or remove.
        /// </summary>
        public DisinfectantLotBaseViewModel(Page page, DisinfectantLotModel disinfectantLotModel, int iterator) : base(page, iterator)
        {
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _disinfectantService = AppContainer.Resolve<IDisinfectantService>();

            // The given model is edited in place, which is why the list passes a Clone: the row it
            // shows stays unchanged until a save succeeds.
            DisinfectantLotModel = disinfectantLotModel;

            Task.Run(async () =>
            {
                await LoadDisinfectantList();
                // The picker is restored only after the list has loaded. If the load failed or
                // returned nothing, the selection stays null and the model's DisinfectantGuid is
                // left as it was.
                if (DisinfectantList != null && DisinfectantList.Count > 0)
                {
                    // If no disinfectant matches the stored Guid, FirstOrDefault gives null. The
                    // setter then blanks DisinfectantGuid and DisinfectantName, so IsModelValid
                    // rejects the form until a disinfectant is picked.
                    SelectedDisinfectant = DisinfectantList.FirstOrDefault(d => d.Guid == disinfectantLotModel.DisinfectantGuid);
                }
            });
        }
        #endregion

        #region Properties
        public DisinfectantLotModel DisinfectantLotModel { get; set; }

        public string Guid
        {
            get => DisinfectantLotModel.Guid;
            set
            {
                DisinfectantLotModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string LotNumber
        {
            get => DisinfectantLotModel.LotNumber;
            set
            {
                DisinfectantLotModel.LotNumber = value;
                OnPropertyChanged(nameof(LotNumber));
            }
        }

        public string DisinfectantGuid
        {
            get => DisinfectantLotModel.DisinfectantGuid;
            set
            {
                DisinfectantLotModel.DisinfectantGuid = value;
                OnPropertyChanged(nameof(DisinfectantGuid));
            }
        }

        public string DisinfectantName
        {
            get => DisinfectantLotModel.DisinfectantName;
            set
            {
                DisinfectantLotModel.DisinfectantName = value;
                OnPropertyChanged(nameof(DisinfectantName));
            }
        }

        public bool IsFinished
        {
            get => DisinfectantLotModel.IsFinished;
            set
            {
                DisinfectantLotModel.IsFinished = value;
                OnPropertyChanged(nameof(IsFinished));
            }
        }

        public List<DisinfectantModel> DisinfectantList
        {
            get => _disinfectantList;
            set
            {
                _disinfectantList = value;
                OnPropertyChanged(nameof(DisinfectantList));
            }
        }

        public DisinfectantModel SelectedDisinfectant
        {
            get => _selectedDisinfectant;
            set
            {
                _selectedDisinfectant = value;
                OnPropertyChanged(nameof(SelectedDisinfectant));
                // Keeps the model's disinfectant fields in step with the picker; clearing the
                // selection writes empty strings, which IsModelValid treats as missing.
                if (value != null)
                {
                    DisinfectantGuid = value.Guid;
                    DisinfectantName = value.DisinfectantName;
                }
                else
                {
                    DisinfectantGuid = string.Empty;
                    DisinfectantName = string.Empty;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks stop at the first failure, showing one localized message and returning false;
        /// null and empty strings are treated alike.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(LotNumber))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_LotNumberEmpty"), "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(DisinfectantGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_DisinfectantEmpty"), "Ok");
                return false;
            }

            return true;
        }

        private async Task LoadDisinfectantList()
        {
            try
            {
                IsBusy = true;
                // On failure the exception goes to the handler and DisinfectantList keeps its
                // previous value.
                DisinfectantList = await _disinfectantService.GetDisinfectantsAsync();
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
        #endregion
    }
}
