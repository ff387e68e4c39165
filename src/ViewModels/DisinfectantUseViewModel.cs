/*
 * Backs the screens for recording disinfectant use. A shared base view model exposes the fields of
 * one DisinfectantUseModel and lists of disinfectant lots and targets. A create variant posts new
 * records, a detail variant edits or deletes one, and a list view model shows the records of the
 * selected house. The create and detail view models report each successful save or delete through
 * MessagingCenter, sending the model. The list view model subscribes to those messages and patches
 * its collection in place, using the index that the detail view model carries to find the row to
 * replace or remove.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Shared by the create and detail view models. Every form property reads and writes straight
    /// through to DisinfectantUseModel, so replacing that model, as ClearForm does, changes what
    /// all of them return. The lot and target pickers are kept in step with the model through the
    /// setters of SelectedDisinfectantLot and SelectedDisinfectantTarget.
    /// </summary>
    public class DisinfectantUseBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IDisinfectantUseService _disinfectantUseService;
        protected readonly IDisinfectantLotService _disinfectantLotService;
        protected readonly IMasterDataService _masterDataService;
        /// <summary>
        /// True when the form makes a new record. It decides whether picking a target also looks up
        /// a stored use to prefill the lot and dosing.
        /// </summary>
        public bool _isCreated;
        public DisinfectantUseModel _disinfectantUseModel;

        private readonly ISettingService _settingService;
        private List<DisinfectantLotModel> _disinfectantLotList;
        private DisinfectantLotModel _selectedDisinfectantLot;
        private List<DisinfectantTargetModel> _disinfectantTargets;
        private DisinfectantTargetModel _selectedDisinfectantTarget;

        /// <summary>
        /// Used for new records. The model starts with the localized spray method. Lots, targets
        /// and farm houses load on a background task, so DisinfectantLotList and
        /// DisinfectantTargets stay null until their loads finish.
        /// </summary>
        public DisinfectantUseBaseViewModel(Page page) : base(page)
        {
            _disinfectantUseService = AppContainer.Resolve<IDisinfectantUseService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            _settingService = AppContainer.Resolve<ISettingService>();

            _isCreated = true;
            DisinfectantUseModel = new DisinfectantUseModel
            {
                DisinfectantUseMethod = _languageService.GetString("str_Spray")
            };

            // Lots load before targets, and farm houses load last. The two loaders in this class
            // each catch their own exceptions, so a failed load leaves its list unset and the
            // following load still runs.
            Task.Run(async () =>
            {
                await LoadDisinfectantLotList();
                await LoadDisinfectantUseMethods();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Used for an existing record. iterator is passed on to the base view model and becomes
        /// the row index that the list view model later uses to replace or remove the item.
        /// _isCreated is false, so choosing a target here never starts the prefill lookup.
        /// </summary>
        public DisinfectantUseBaseViewModel(Page page, DisinfectantUseModel disinfectantUseModel, int iterator)
            : base(page, iterator)
        {
            _disinfectantUseService = AppContainer.Resolve<IDisinfectantUseService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            _settingService = AppContainer.Resolve<ISettingService>();
            _isCreated = false;
            DisinfectantUseModel = disinfectantUseModel;

            Task.Run(async () =>
            {
                await LoadDisinfectantLotList();
                await LoadDisinfectantUseMethods();
                await LoadFarmHouseAsync();

                // After loading, the pickers are pointed at the lot and target whose ids the
                // record holds. Setting SelectedDisinfectantLot writes the lot's guid, number and
                // name back into the model. If no loaded lot matches, FirstOrDefault gives null
                // and those three fields are cleared. If the list is empty, the step is skipped
                // and the stored fields stay.
                if (DisinfectantLotList.Count > 0)
                {
                    SelectedDisinfectantLot = DisinfectantLotList.FirstOrDefault(f => f.Guid == disinfectantUseModel.DisinfectantLotGuid);
                }

                if (DisinfectantTargets.Count > 0)
                {
                    // If no target matches, SelectedDisinfectantTarget receives null. The backing
                    // field is still null, so the equality check in the setter skips everything
                    // and DisinfectionTagertId keeps its stored value.
                    SelectedDisinfectantTarget = DisinfectantTargets.FirstOrDefault(mu => mu.Id == disinfectantUseModel.DisinfectionTagertId);
                }
            });
        }

        /// <summary>
        /// Has no change notification of its own. After the model is swapped, only properties whose
        /// setters run afterwards raise one.
        /// </summary>
        public DisinfectantUseModel DisinfectantUseModel { get => _disinfectantUseModel; set => _disinfectantUseModel = value; }

        public bool IsCreate { get => _isCreated; set { _isCreated = value; OnPropertyChanged(nameof(IsCreate)); } }

        public string Guid { get => DisinfectantUseModel.Guid; set { DisinfectantUseModel.Guid = value; OnPropertyChanged(nameof(Guid)); } }

        /// <summary>
        /// Overrides the base property so the house is read from and written to the record itself.
        /// IsModelValid rejects the form while it is null or empty.
        /// </summary>
        public override string HouseGuid { get => DisinfectantUseModel.HouseGuid; set { DisinfectantUseModel.HouseGuid = value; OnPropertyChanged(nameof(HouseGuid)); } }

        public string DisinfectantLotGuid { get => DisinfectantUseModel.DisinfectantLotGuid; set { DisinfectantUseModel.DisinfectantLotGuid = value; OnPropertyChanged(nameof(DisinfectantLotGuid)); } }

        public DateTime EventDate { get => DisinfectantUseModel.EventDate; set { DisinfectantUseModel.EventDate = value; OnPropertyChanged(nameof(EventDate)); } }

        public string ResponsiblePerson { get => DisinfectantUseModel.ResponsiblePerson; set { DisinfectantUseModel.ResponsiblePerson = value; OnPropertyChanged(nameof(ResponsiblePerson)); } }

        public string DisinfectionTagerName { get => DisinfectantUseModel.DisinfectionTagerName; set { DisinfectantUseModel.DisinfectionTagerName = value; OnPropertyChanged(nameof(DisinfectionTagerName)); } }

        public string DisinfectantName { get => DisinfectantUseModel.DisinfectantName; set { DisinfectantUseModel.DisinfectantName = value; OnPropertyChanged(nameof(DisinfectantName)); } }

        public string DisinfectantLotNumber { get => DisinfectantUseModel.DisinfectantLotNumber; set { DisinfectantUseModel.DisinfectantLotNumber = value; OnPropertyChanged(nameof(DisinfectantLotNumber)); } }

        public int DisinfectionTagertId { get => DisinfectantUseModel.DisinfectionTagertId; set { DisinfectantUseModel.DisinfectionTagertId = value; OnPropertyChanged(nameof(DisinfectionTagertId)); } }

        public string Dosing { get => DisinfectantUseModel.Dosing; set { DisinfectantUseModel.Dosing = value; OnPropertyChanged(nameof(Dosing)); } }

        public string DisinfectantUseMethod { get => DisinfectantUseModel.DisinfectantUseMethod; set { DisinfectantUseModel.DisinfectantUseMethod = value; OnPropertyChanged(nameof(DisinfectantUseMethod)); } }

        public string Equipment { get => DisinfectantUseModel.Equipment; set { DisinfectantUseModel.Equipment = value; OnPropertyChanged(nameof(Equipment)); } }

        public string Note { get => DisinfectantUseModel.Note; set { DisinfectantUseModel.Note = value; OnPropertyChanged(nameof(Note)); } }

        public List<DisinfectantLotModel> DisinfectantLotList { get => _disinfectantLotList; set { _disinfectantLotList = value; OnPropertyChanged(nameof(DisinfectantLotList)); } }

        /// <summary>
        /// Has no equality check, so every assignment, including null, rewrites the lot guid,
        /// number and name in the model. Null sets them to empty strings, which IsModelValid then
        /// reports as a missing disinfectant.
        /// </summary>
        public DisinfectantLotModel SelectedDisinfectantLot
        {
            get => _selectedDisinfectantLot;
            set
            {
                _selectedDisinfectantLot = value;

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

        public List<DisinfectantTargetModel> DisinfectantTargets { get => _disinfectantTargets; set { _disinfectantTargets = value; OnPropertyChanged(nameof(DisinfectantTargets)); } }

        /// <summary>
        /// Acts only when the value changes. A target copies its id and description into the model,
        /// and in create mode it also starts a background lookup of a stored use for that target.
        /// Null sets the id to 0, which IsModelValid treats as no target, but leaves
        /// DisinfectionTagerName as it was.
        /// </summary>
        public DisinfectantTargetModel SelectedDisinfectantTarget
        {
            get => _selectedDisinfectantTarget;
            set
            {
                if (_selectedDisinfectantTarget != value)
                {
                    _selectedDisinfectantTarget = value;

                    OnPropertyChanged(nameof(SelectedDisinfectantTarget));

                    if (value != null)
                    {
                        DisinfectionTagertId = value.Id;
                        DisinfectionTagerName = value.Description;

                        if (IsCreate)
                        {
                            Task.Run(async () =>
                            {
                                await GetDisinfectantUseByDisinfectionTagertId(value.Id);
                            });
                        }                        
                    }
                    else   
                    {
                        DisinfectionTagertId = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Checks house, then lot, then target, and stops at the first gap. It shows one failure
        /// dialog for that gap and returns false. For example, a form with a house and a target but
        /// no lot shows only the empty-disinfectant message.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(DisinfectantLotGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_DisinfectantEmpty"), "Ok");
                return false;
            }

            if (DisinfectionTagertId <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_DisinfectionTagertEmpty"), "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets DisinfectantLotList from the lot service. On an exception, the error goes to the
        /// exception handler service and the list keeps its previous value. IsBusy is cleared in
        /// finally either way.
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

        /// <summary>
        /// Asks the use service for a record matching the farm from the farm guid setting and the
        /// given target; with no result nothing changes. With a result, the matching lot in
        /// DisinfectantLotList is selected and its dosing copied. If that lot is not in the loaded
        /// list, the selection becomes null, which clears the lot fields, and Dosing is emptied
        /// too.
        /// </summary>
        private async Task GetDisinfectantUseByDisinfectionTagertId(int disinfectionTagertId)
        {
            try
            {
                IsBusy = true;

                var disinfectantUse = await _disinfectantUseService.GetDisinfectantUseByDisinfectionTagertAsync(_settingService.FarmGuidSetting, disinfectionTagertId);

                if (disinfectantUse != null)
                {
                    SelectedDisinfectantLot = DisinfectantLotList.FirstOrDefault(f => f.Guid == disinfectantUse.DisinfectantLotGuid);

                    if (SelectedDisinfectantLot != null)
                    {
                        Dosing = disinfectantUse.Dosing;
                    }
                    else
                    {
                        Dosing = string.Empty;
                    }                    
                }
            }
            catch(Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }                        
        }

        /// <summary>
        /// Fills DisinfectantTargets from the master data service. That list feeds the target
        /// picker and the restore step in the edit constructor.
        /// </summary>
        private async Task LoadDisinfectantUseMethods()
        {
            try
            {
                IsBusy = true;

                DisinfectantTargets = await _masterDataService.GetDisinfectantTargetsAsync();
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
    /// Adds the submit path for new records. After the base constructor runs, Equipment defaults to
    /// the localized compressor text and ResponsiblePerson to the farm manager setting.
    /// </summary>
    public class DisinfectantUseCreateViewModel : DisinfectantUseBaseViewModel
    {
        private readonly ISettingService _settingService;

        public DisinfectantUseCreateViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
            Equipment = _languageService.GetString("str_Compressor");
            ResponsiblePerson = _settingService.FarmManagerSetting;
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        /// <summary>
        /// Sends only when the form validates and the device reports a connection. When
        /// disconnected, nothing is sent and no dialog beyond validation appears.
        /// </summary>
        private async void OnCreateAsync()
        {
            try
            {
                if (await IsModelValid())
                {
                    if (_connectionService.IsConnected)
                    {
                        IsBusy = true;

                        var response = await _disinfectantUseService.CreateDisinfectantUseAsync(DisinfectantUseModel);
                        // The guid from the response is stored in the model before the message
                        // goes out, so subscribers receive the record with that guid.
                        Guid = response.Guid;

                        // DisinfectantUseListViewModel subscribes to this message and adds the
                        // model to its list when the house matches.
                        MessagingCenter.Send(this, "DisinfectantUseAdded", DisinfectantUseModel);

                        await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                        // ClearForm runs after the dialog is awaited and replaces
                        // DisinfectantUseModel. Later form edits therefore write to the new model
                        // and never reach the one already sent in the message.
                        ClearForm();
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

        /// <summary>
        /// Readies the form for another entry while keeping the event date, equipment, responsible
        /// person and house. The house guid comes from SelectedFarmHouse and is passed to the new
        /// model's constructor. The other kept values are read before the model is replaced,
        /// because their getters read from the model.
        /// </summary>
        private void ClearForm()
        {
            var eventDate = EventDate;
            var equipment = Equipment;
            var responsiblePerson = ResponsiblePerson;
            string houseGuid = SelectedFarmHouse.HouseGuid;

            DisinfectantUseModel = new DisinfectantUseModel(houseGuid);
            EventDate = eventDate;
            DisinfectantLotGuid = string.Empty;
            DisinfectantLotNumber = string.Empty;
            DisinfectantName = string.Empty;
            DisinfectantLotNumber = string.Empty;
            Dosing = string.Empty;
            // Restores the same localized spray default that the base constructor uses.
            DisinfectantUseMethod = _languageService.GetString("str_Spray");
            Note = string.Empty;
            Equipment = equipment;
            ResponsiblePerson = responsiblePerson;
            // The target is cleared before the lot. Clearing the target sets DisinfectionTagertId
            // to 0 only if a target was selected. Clearing the lot always writes empty lot fields
            // into the new model.
            SelectedDisinfectantTarget = null;
            SelectedDisinfectantLot = null;
        }
    }

    /// <summary>
    /// Edits or deletes one existing record. Both commands send the model together with this view
    /// model, whose Iterator tells the list view model which row to change.
    /// </summary>
    public class DisinfectantUseDetailViewModel : DisinfectantUseBaseViewModel
    {
        public DisinfectantUseDetailViewModel(Page page, DisinfectantUseModel disinfectantUseModel, int iterator) : base(page, disinfectantUseModel, iterator) { }

        public ICommand SubmitCommand => new Command(OnUpdateAsync);

        public ICommand DeleteCommand => new Command(OnDelete);

        /// <summary>
        /// Uses the same validate-and-connected gate as creation. On success, the edit is
        /// broadcast, a dialog is shown and navigation goes back.
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
                if (await IsModelValid())
                {
                    if (_connectionService.IsConnected)
                    {
                        IsBusy = true;

                        await _disinfectantUseService.EditDisinfectantUseAsync(DisinfectantUseModel);

                        MessagingCenter.Send(this, "DisinfectantUseEdited", DisinfectantUseModel);

                        await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                        await _navigationService.GoBackAsync();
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

        private async void OnDelete()
        {
            try
            {
                // The && operands run left to right, so the confirmation dialog is awaited first.
                // The model and connection checks only decide afterwards whether the delete is
                // sent. A declined dialog or a lost connection ends the method without sending a
                // message.
                if ((await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No")))
                            && DisinfectantUseModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _disinfectantUseService.DeleteDisinfectantUseAsync(DisinfectantUseModel.Guid);

                    MessagingCenter.Send(this, "DisinfectantUseDeleted", DisinfectantUseModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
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
    /// Shows the records of one house, sorted newest first after each add or edit. Changes from the
    /// create and detail screens arrive as MessagingCenter messages and are applied to the
    /// collection; messages for another house are ignored.
    /// </summary>
    public class DisinfectantUseListViewModel : PoutryAppViewModel
    {
        private readonly IDisinfectantUseService _disinfectantUseService;
        /// <summary>
        /// Backing field for HouseGuid. Unlike the form view models, the list keeps the house in
        /// its own field rather than in a model.
        /// </summary>
        private string _selectedHouseGuid;
        private ObservableCollection<DisinfectantUseModel> _disinfectantUseList;
        private DisinfectantUseModel _selectedDisinfectantUse;

        /// <summary>
        /// Subscriptions are made before any loading, so messages from screens opened later are
        /// handled. The farm house handler is attached only after LoadFarmHouseAsync completes, and
        /// OnStartup then makes the first load.
        /// </summary>
        public DisinfectantUseListViewModel(Page page) : base(page)
        {
            _disinfectantUseService = AppContainer.Resolve<IDisinfectantUseService>();
            MessagingCenter.Subscribe<DisinfectantUseCreateViewModel, DisinfectantUseModel>(this, "DisinfectantUseAdded", (disinfectantUseViewModel, disinfectantUseModel) =>
            {
                OnDisinfectantUseAdded(disinfectantUseModel);
            });
            MessagingCenter.Subscribe<DisinfectantUseDetailViewModel, DisinfectantUseModel>(this, "DisinfectantUseEdited", (disinfectantUseViewModel, disinfectantUseModel) =>
            {
                OnDisinfectantUseEdited(disinfectantUseViewModel, disinfectantUseModel);
            });
            MessagingCenter.Subscribe<DisinfectantUseDetailViewModel, DisinfectantUseModel>(this, "DisinfectantUseDeleted", (disinfectantUseViewModel, disinfectantUseModel) =>
            {
                OnDisinfectantUseDeleted(disinfectantUseViewModel, disinfectantUseModel);
            });

            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        public ObservableCollection<DisinfectantUseModel> DisinfectantUseList { get => _disinfectantUseList; set { _disinfectantUseList = value; OnPropertyChanged(nameof(DisinfectantUseList)); } }

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// The setter raises no change notification. LoadListData and the three message handlers
        /// read this value to fetch and filter records.
        /// </summary>
        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set
            {
                _selectedHouseGuid = value;
            }
        }

        /// <summary>
        /// Selecting a non-null item opens its detail screen. OnItemSelected then resets the
        /// selection to null, which raises a notification but does not navigate.
        /// </summary>
        public DisinfectantUseModel SelectedDisinfectantUse
        {
            get => _selectedDisinfectantUse;

            set
            {
                _selectedDisinfectantUse = value;
                OnPropertyChanged(nameof(SelectedDisinfectantUse));

                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        private async void OnAddCommand()
        {
            // Ignored while IsBusy is true, so the create screen cannot be opened during a
            // refresh.
            if (!IsBusy)
            {
                var page = new DisinfectantUseCreateView();
                await _navigationService.NavigateToAsync(Page, page);
            }
        }

        /// <summary>
        /// If the list already exists, it is not reloaded. The model is appended and the collection
        /// is rebuilt sorted by EventDate descending. Example: with items dated day 5 and day 3,
        /// adding day 4 gives 5, 4, 3. A null list triggers a full reload instead.
        /// </summary>
        private void OnDisinfectantUseAdded(DisinfectantUseModel disinfectantUseModel)
        {
            if (disinfectantUseModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (DisinfectantUseList == null)
            {
                OnRefresh();
            }
            else
            {
                DisinfectantUseList.Add(disinfectantUseModel);
                DisinfectantUseList = new ObservableCollection<DisinfectantUseModel>(DisinfectantUseList.OrderByDescending(c => c.EventDate).ToList());
            }
        }
        
        /// <summary>
        /// Replaces the row at the detail view model's Iterator, the index the item had when its
        /// screen opened, then re-sorts. An index outside 0 to Count-1 leaves the list unchanged.
        /// Example: Iterator 2 in a five-item list replaces the third item, which may move after
        /// the sort if its date changed.
        /// </summary>
        private void OnDisinfectantUseEdited(DisinfectantUseDetailViewModel disinfectantUseViewModel, DisinfectantUseModel disinfectantUseModel)
        {
            if (disinfectantUseModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (DisinfectantUseList == null)
            {
                OnRefresh();
            }
            else
            {
                if (disinfectantUseViewModel.Iterator >= 0 && disinfectantUseViewModel.Iterator < DisinfectantUseList.Count)
                {
                    DisinfectantUseList[disinfectantUseViewModel.Iterator] = disinfectantUseModel;
                    DisinfectantUseList = new ObservableCollection<DisinfectantUseModel>(DisinfectantUseList.OrderByDescending(c => c.EventDate).ToList());
                }
            }
        }

        /// <summary>
        /// Removes by index rather than by matching the model, with the same bounds check. No
        /// re-sort follows, since a removal keeps the existing order.
        /// </summary>
        private void OnDisinfectantUseDeleted(DisinfectantUseDetailViewModel disinfectantUseViewModel, DisinfectantUseModel disinfectantUseModel)
        {
            if (disinfectantUseModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (DisinfectantUseList == null)
            {
                OnRefresh();
            }
            else
            {
                if (disinfectantUseViewModel.Iterator >= 0 && disinfectantUseViewModel.Iterator < DisinfectantUseList.Count)
                {
                    DisinfectantUseList.RemoveAt(disinfectantUseViewModel.Iterator);
                }
            }
        }

        /// <summary>
        /// Wraps LoadListData with IsBusy and the exception handler. It backs RefreshCommand and is
        /// also called from the house-selected event and from the message handlers when the list is
        /// null.
        /// </summary>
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

        /// <summary>
        /// Makes the first load. It shows the localized loading indicator through the dialog
        /// service before calling LoadListData, and resets IsBusy in finally.
        /// </summary>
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
        /// Does nothing when there is no house guid or the device is disconnected, leaving the
        /// current collection. Otherwise it replaces the collection with a new one built from the
        /// service result, which raises DisinfectantUseList's change notification.
        /// </summary>
        private async Task LoadListData()
        {
            if (!string.IsNullOrEmpty(HouseGuid))
            {
                if (_connectionService.IsConnected)
                {
                    var disinfectantUseModelList = await _disinfectantUseService.GetDisinfectantUsesAsync(HouseGuid);
                    DisinfectantUseList = new ObservableCollection<DisinfectantUseModel>(disinfectantUseModelList);
                }                
            }
        }

        /// <summary>
        /// The index of the selected item in the current collection becomes the detail view model's
        /// Iterator. The detail view model receives SelectedDisinfectantUse.Clone() rather than the
        /// list item itself, and the page's BindingContext is set before navigation.
        /// </summary>
        private async void OnItemSelected()
        {
            if (SelectedDisinfectantUse != null)
            {
                var iterator = DisinfectantUseList.IndexOf(SelectedDisinfectantUse);

                var page = new DisinfectantUseDetailView();
                var pageVM = new DisinfectantUseDetailViewModel(page, SelectedDisinfectantUse.Clone(), iterator);
                page.BindingContext = pageVM;

                await _navigationService.NavigateToAsync(Page, page);
                SelectedDisinfectantUse = null;
            }
        }
    }
}
