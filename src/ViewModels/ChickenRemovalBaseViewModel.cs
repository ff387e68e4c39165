/*
 * Backs a chicken-removal form. Every bindable property reads and writes straight through to one
 * ChickenRemovalModel and raises a change notification, so that model always holds what the user
 * has entered. The first constructor starts a blank record and loads the removal methods and then
 * the farm houses in the background. The second constructor wraps an existing record and loads
 * only the methods. InitAsync fills ChickenRemovalMethods and picks a selection, and
 * SelectedChickenRemovalMethod copies the chosen Id into RemovalMethodId. IsModelValid checks the
 * fields in a fixed order and stops at the first failure with a localized dialog.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenRemovalBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IMasterDataService _masterDataService;
        protected readonly ISettingService _settingService;
        protected readonly IChickenRemovalService _chickenRemovalService;
        /// <summary>
        /// The single store behind every form property below. Derived classes submit this object
        /// directly and may replace it with a fresh instance after a save.
        /// </summary>
        protected ChickenRemovalModel _chickenRemovalModel;
        private List<ChickenRemovalMethodModel> _chickenRemovalMethods;
        private ChickenRemovalMethodModel _selectedChickenRemovalMethod;

        public ChickenRemovalBaseViewModel(Page page) : base(page)
        {
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            _chickenRemovalService = AppContainer.Resolve<IChickenRemovalService>();
            _settingService = AppContainer.Resolve<ISettingService>();
            _chickenRemovalModel = new ChickenRemovalModel();
            
            // Runs on a task the constructor does not await, so the view model is returned before
            // any data arrives. Inside the task the removal methods are loaded first, then the
            // farm houses.
            Task.Run(async () =>
            {
                await InitAsync();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Edit constructor: the given record is used as it is, so its RemovalMethodId decides
        /// which method InitAsync selects. Only InitAsync is run here, and _settingService is not
        /// resolved on this path.
        /// </summary>
        public ChickenRemovalBaseViewModel(Page page, ChickenRemovalModel chickenRemovalModel, int iterator) : base(page, iterator)
        {
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            _chickenRemovalService = AppContainer.Resolve<IChickenRemovalService>();
            _chickenRemovalModel = chickenRemovalModel;

            Task.Run(async () =>
            {
                await InitAsync();
            });
        }

        public string Guid
        {
            get { return _chickenRemovalModel.Guid; }
            set
            {
                _chickenRemovalModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public override string HouseGuid
        {
            get { return _chickenRemovalModel.HouseGuid; }
            set
            {
                _chickenRemovalModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public DateTime TransactionDate
        {
            get { return _chickenRemovalModel.TransactionDate; }
            set
            {
                _chickenRemovalModel.TransactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public string Note
        {
            get { return _chickenRemovalModel.Note; }
            set
            {
                _chickenRemovalModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public int NoOfDead
        {
            get { return _chickenRemovalModel.NoOfDead; }
            set
            {
                _chickenRemovalModel.NoOfDead = value;
                OnPropertyChanged(nameof(NoOfDead));
            }
        }

        public int NoOfRemoval
        {
            get { return _chickenRemovalModel.NoOfRemoval; }
            set
            {
                _chickenRemovalModel.NoOfRemoval = value;
                OnPropertyChanged(nameof(NoOfRemoval));
            }
        }

        public int RemovalMethodId
        {
            get { return _chickenRemovalModel.RemovalMethodId; }
            set
            {
                _chickenRemovalModel.RemovalMethodId = value;
                OnPropertyChanged(nameof(RemovalMethodId));
            }
        }

        public DateTime HandlingDate
        {
            get { return _chickenRemovalModel.HandlingDate; }
            set
            {
                _chickenRemovalModel.HandlingDate = value;
                OnPropertyChanged(nameof(HandlingDate));
            }
        }

        public TimeSpan HandlingTime
        {
            get { return _chickenRemovalModel.HandlingTime; }
            set
            {
                _chickenRemovalModel.HandlingTime = value;
                OnPropertyChanged(nameof(HandlingTime));
            }
        }

        public string HandlingBy
        {
            get { return _chickenRemovalModel.HandlingBy; }
            set
            {
                _chickenRemovalModel.HandlingBy = value;
                OnPropertyChanged(nameof(HandlingBy));
            }
        }

        public List<ChickenRemovalMethodModel> ChickenRemovalMethods
        {
            get { return _chickenRemovalMethods; }
            set
            {
                _chickenRemovalMethods = value;
                OnPropertyChanged(nameof(ChickenRemovalMethods));
            }
        }

        public ChickenRemovalMethodModel SelectedChickenRemovalMethod
        {
            get { return _selectedChickenRemovalMethod; }
            set
            {
                // Reassigning the same object is ignored, so RemovalMethodId is rewritten only
                // when the selection really changes. A null selection stores 0, which IsModelValid
                // rejects.
                if (_selectedChickenRemovalMethod != value)
                {
                    _selectedChickenRemovalMethod = value;
                    OnPropertyChanged(nameof(SelectedChickenRemovalMethod));

                    if (value != null)
                    {
                        RemovalMethodId = value.Id;
                    }
                    else
                    {
                        RemovalMethodId = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Fetches the removal methods and selects one. Errors go to the exception handler instead
        /// of propagating, and IsBusy is reset whether or not the fetch succeeds.
        /// </summary>
        public async Task InitAsync()
        {
            // When offline nothing is fetched, ChickenRemovalMethods keeps its previous value, and
            // no message is shown.
            if (_connectionService.IsConnected)
            {
                try
                {
                    IsBusy = true;
                    ChickenRemovalMethods = await _masterDataService.GetChickenRemovalMethodsAsync();

                    if (ChickenRemovalMethods.Count > 0)
                    {
                        if (RemovalMethodId > 0)
                        {
                            // Editing keeps the stored method. If no method has that Id,
                            // FirstOrDefault gives null, and because the selection starts out null
                            // the setter ignores it, so RemovalMethodId stays as stored.
                            SelectedChickenRemovalMethod = ChickenRemovalMethods.FirstOrDefault(cr => cr.Id == RemovalMethodId);
                        }
                        else
                        {
                            // With no method id set yet (0 or less), the first method in the list
                            // becomes the default. Through the setter, its Id is written into the
                            // model.
                            SelectedChickenRemovalMethod = ChickenRemovalMethods[0];
                        }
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

        /// <summary>
        /// Runs the checks in a fixed order: house, quantities, method, handler, then dates. Only
        /// the first failing check shows a dialog.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FarmHouseNotSelected"),
                    "Ok");

                return false;
            }

            // Both counts must be non-negative and together above zero. For example, 3 dead and -1
            // removed fails, 0 and 0 fails because the sum is 0, and 2 and 0 passes.
            if ((NoOfDead < 0 || NoOfRemoval < 0) || (NoOfDead + NoOfRemoval <= 0))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_InvalidQuantity"),
                    "Ok");

                return false;
            }

            if (RemovalMethodId <= 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_HandlingMethodEmpty"),
                    "Ok");

                return false;
            }

            if (string.IsNullOrEmpty(HandlingBy))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_HandlingByEmpty"),
                    "Ok");

                return false;
            }

            // Only the date parts are compared, so a handling time earlier on the same day as the
            // transaction still passes. A handling date one day before the transaction fails.
            if (HandlingDate.Date < TransactionDate.Date)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_HandlingDateGreaterRemovalDate"),
                    "Ok");

                return false;
            }

            return true;
        }
    }
}
