/*
 * Loads the sales still pending confirmation into a bindable list, opens a confirmation page for a
 * tapped sale, and confirms or rejects that sale. The constructor starts the first load on a
 * background task. Refresh, confirm and reject each reload through LoadListData, which also clears
 * the selection. The selection is the shared state: selecting a sale opens a page bound to this
 * same view model, and Confirm and Reject act on whichever sale is selected by passing its Guid to
 * the service.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.ChickenSoldConfirmation
{
    /// <summary>
    /// Pending sales waiting for confirmation. A tapped sale opens ChickenSoldConfirmationView,
    /// which binds to this view model to confirm or reject it.
    /// </summary>
    public class ChickenSoldConfirmationListViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Resolved once in the constructor; it supplies both the pending list and the confirm and
        /// reject calls.
        /// </summary>
        private readonly IChickenSoldConfirmationService _chickenSoldConfirmationService;
        private ObservableCollection<ChickenSoldConfirmationModel> _chickenSoldConfirmations;
        private ChickenSoldConfirmationModel _selectedChickenSoldConfirmation;
        #endregion

        #region Constructor
        public ChickenSoldConfirmationListViewModel(Page page) : base(page)
        {
            _chickenSoldConfirmationService = AppContainer.Resolve<IChickenSoldConfirmationService>();

            // The load is started without being awaited, so the constructor returns before the
            // list arrives and ChickenSoldConfirmations stays null until then.
            Task.Run(async () => await OnStartup());
        }
        #endregion

        #region Properties
        public ObservableCollection<ChickenSoldConfirmationModel> ChickenSoldConfirmations
        {
            get => _chickenSoldConfirmations;
            set
            {
                _chickenSoldConfirmations = value;
                OnPropertyChanged(nameof(ChickenSoldConfirmations));
            }
        }

        /// <summary>
        /// Kept while the confirmation page is open, since that page binds to it; closing the page
        /// or a reload clears it.
        /// </summary>
        public ChickenSoldConfirmationModel SelectedChickenSoldConfirmation
        {
            get => _selectedChickenSoldConfirmation;
            set
            {
                // The equality check keeps the list's echo of the same item from opening a
                // second page.
                if (SetProperty(ref _selectedChickenSoldConfirmation, value) && value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public ICommand RefreshCommand => new Command(OnRefresh);
        public ICommand ConfirmCommand => new Command(OnConfirm);
        public ICommand RejectCommand => new Command(OnReject);
        #endregion

        #region Private Methods
        private async void OnItemSelected()
        {
            var confirmationView = new ChickenSoldConfirmationView();
            // The page is bound to this instance rather than a new view model, which is what lets
            // its Confirm and Reject buttons read SelectedChickenSoldConfirmation.
            confirmationView.BindingContext = this;
            // Clearing the selection once the page closes lets the same sale be opened again.
            confirmationView.Disappearing += (sender, e) => SelectedChickenSoldConfirmation = null;

            await _navigationService.NavigateToAsync(Page, confirmationView);
        }

        private void OnConfirm()
        {
            // The service method is passed as a delegate, so confirm and reject share one path
            // through the question, the save, the success dialog and the reload.
            ChangeStatus("str_Confirm", _chickenSoldConfirmationService.ConfirmChickenSold);
        }

        private void OnReject()
        {
            ChangeStatus("str_Reject", _chickenSoldConfirmationService.RejectChickenSold);
        }

        private async void ChangeStatus(string questionKey, Func<string, Task> changeStatus)
        {
            try
            {
                // The three checks short-circuit in order. With no selection, no question is
                // asked. Answering No or being offline ends the method with no message.
                if (SelectedChickenSoldConfirmation != null
                    && await _dialogService.ConfirmDialog(_languageService.GetString(questionKey), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"))
                    && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Only the Guid of the selected sale is sent to the service.
                    await changeStatus(SelectedChickenSoldConfirmation.Guid);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    // Going back closes the confirmation page first. The reload then fetches the
                    // pending sales again and sets the selection to null.
                    await _navigationService.GoBackAsync();
                    await LoadListData();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the service call, goes to the exception handler,
                // and finally still resets IsBusy.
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

        private async Task LoadListData()
        {
            // When offline, nothing changes: the previous list and selection stay and no message
            // is shown.
            if (_connectionService.IsConnected)
            {
                // The enum value is cast to int because the service takes the status as a number;
                // only pending sales are requested.
                var list = await _chickenSoldConfirmationService.GetChickenSoldConfirmations((int)ConfirmationEnum.Pending);
                ChickenSoldConfirmations = new ObservableCollection<ChickenSoldConfirmationModel>(list);
                // Clearing the selection after a reload keeps an item from the old collection from
                // staying selected.
                SelectedChickenSoldConfirmation = null;
            }
        }
        #endregion
    }
}
