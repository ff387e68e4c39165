/*
 * Backs the form for recording a disinfectant change at a farm house. Bound properties write
 * through to a DisinfectantChangeModel, and choosing a disinfectant lot copies that lot's guid,
 * number and name into the model. Both constructors start a background task that loads the lot
 * list. After that, the new-record constructor loads farm houses through the base class, while the
 * edit constructor re-selects the lot whose guid matches the saved record. Because these loads run
 * on Task.Run, the lot list and selection can arrive after the page is shown, which is why their
 * setters raise change notifications. IsModelValid gates saves by requiring a house and a lot.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class DisinfectantChangeBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IDisinfectantChangeService _disinfectantChangeService;
        protected readonly IDisinfectantLotService _disinfectantLotService;

        private List<DisinfectantLotModel> _disinfectantLotList;
        private DisinfectantLotModel _selectedDisinfectantLot;
        private DisinfectantChangeModel _disinfectantChangeModel;

        public DisinfectantChangeBaseViewModel(Page page) : base(page)
        {
            _disinfectantChangeService = AppContainer.Resolve<IDisinfectantChangeService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();

            DisinfectantChangeModel = new DisinfectantChangeModel();

            // The loads are started and not awaited, so the constructor returns at once. Lots load
            // first and farm houses after, one after the other.
            Task.Run(async () =>
            {
                await LoadDisinfectantLotList();
                await LoadFarmHouseAsync();
            });

        }

        public DisinfectantChangeBaseViewModel(Page page, DisinfectantChangeModel disinfectantChangeModel, int iterator) : base(page, iterator)
        {
            _disinfectantChangeService = AppContainer.Resolve<IDisinfectantChangeService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();

            DisinfectantChangeModel = disinfectantChangeModel;

            Task.Run(async () =>
            {
                await LoadDisinfectantLotList();
                if (DisinfectantLotList.Count > 0)
                {
                    // Setting SelectedDisinfectantLot rewrites the lot guid, number and name. If
                    // no lot matches the saved guid, FirstOrDefault yields null and the setter
                    // blanks all three fields.
                    SelectedDisinfectantLot = DisinfectantLotList.FirstOrDefault(f => f.Guid == disinfectantChangeModel.DisinfectantLotGuid);
                }
            });

        }

        public DisinfectantChangeModel DisinfectantChangeModel
        {
            get { return _disinfectantChangeModel; }
            set
            {
                _disinfectantChangeModel = value;
            }
        }


        public string Guid
        {
            get { return DisinfectantChangeModel.Guid; }
            set
            {
                DisinfectantChangeModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        /// <summary>
        /// Overrides the base class property so the house guid is read from and written to the
        /// change model itself.
        /// </summary>
        public override string HouseGuid
        {
            get { return DisinfectantChangeModel.HouseGuid; }
            set
            {
                DisinfectantChangeModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public string DisinfectantLotGuid
        {
            get { return DisinfectantChangeModel.DisinfectantLotGuid; }
            set
            {
                DisinfectantChangeModel.DisinfectantLotGuid = value;
                OnPropertyChanged(nameof(DisinfectantLotGuid));
            }
        }

        public DateTime EventDate
        {
            get { return DisinfectantChangeModel.EventDate; }
            set
            {
                DisinfectantChangeModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }


        public string DisinfectantName
        {
            get { return DisinfectantChangeModel.DisinfectantName; }
            set
            {
                DisinfectantChangeModel.DisinfectantName = value;
                OnPropertyChanged(nameof(DisinfectantName));
            }
        }

        public string DisinfectantLotNumber
        {
            get { return DisinfectantChangeModel.DisinfectantLotNumber; }
            set
            {
                DisinfectantChangeModel.DisinfectantLotNumber = value;
                OnPropertyChanged(nameof(DisinfectantLotNumber));
            }
        }

        public bool IsAtHouseDoor
        {
            get
            {
                return DisinfectantChangeModel.IsAtHouseDoor;
            }
            set
            {
                DisinfectantChangeModel.IsAtHouseDoor = value;
                OnPropertyChanged(nameof(IsAtHouseDoor));
            }
        }

        public List<DisinfectantLotModel> DisinfectantLotList
        {
            get { return _disinfectantLotList; }
            set
            {
                _disinfectantLotList = value;
                OnPropertyChanged(nameof(DisinfectantLotList));
            }
        }

        /// <summary>
        /// The selected lot drives the three lot fields of the model. Setting it to null, as
        /// ClearForm does, empties them, so validation reports a missing lot until one is picked
        /// again.
        /// </summary>
        public DisinfectantLotModel SelectedDisinfectantLot
        {
            get { return _selectedDisinfectantLot; }
            set
            {
                _selectedDisinfectantLot = value;

                // In this class the lot guid, number and name are changed only here, always
                // together.
                if (value != null)
                {
                    DisinfectantLotGuid = value.Guid;
                    DisinfectantLotNumber = value.LotNumber;
                    DisinfectantName = value.DisinfectantName;
                }
                else
                {
                    DisinfectantLotGuid = string.Empty;
                    DisinfectantLotNumber = string.Empty;
                    DisinfectantName = string.Empty;
                }

                OnPropertyChanged(nameof(SelectedDisinfectantLot));
            }
        }

        /// <summary>
        /// Only the first failure produces a dialog, so a missing house is reported before a
        /// missing lot.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_FarmHouseNotSelected"),
                                                "Ok");
                return false;
            }

            // Within this class, DisinfectantLotGuid is filled by the SelectedDisinfectantLot
            // setter, so this checks that a lot was chosen.
            if (string.IsNullOrEmpty(DisinfectantLotGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_DisinfectantEmpty"),
                                                "Ok");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the busy state while fetching. On failure, the exception goes to the handler
        /// service and the previous list value is kept. IsBusy is cleared either way.
        /// </summary>
        private async Task LoadDisinfectantLotList()
        {
            try
            {
                IsBusy = true;
                DisinfectantLotList = await _disinfectantLotService.GetDisinfectantLotsAsync();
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
