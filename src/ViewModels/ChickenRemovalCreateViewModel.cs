/*
 * Drives entry of a new chicken-removal record on top of the base form. It defaults the handler to
 * the farm manager setting, the handling time to 17:00 and the handling date to the transaction
 * date, and keeps that handling date following TransactionDate. Submitting validates the form,
 * creates the record, broadcasts it and resets the form for the next entry.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenRemovalCreateViewModel : ChickenRemovalBaseViewModel
    {
        public ChickenRemovalCreateViewModel(Page page) : base(page)
        {
            HandlingBy = _settingService.FarmManagerSetting;
            HandlingTime = new TimeSpan(17, 0, 0);
            HandlingDate = TransactionDate;
        }

        /// <summary>
        /// Hides the base property with new, so only code using this type gets the HandlingDate
        /// sync. Through a ChickenRemovalBaseViewModel reference the base setter runs and
        /// HandlingDate stays unchanged.
        /// </summary>
        public new DateTime TransactionDate
        {
            get { return base.TransactionDate; }
            set
            {
                base.TransactionDate = value;
                HandlingDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs before the connection check, so failure dialogs still appear
                // offline. When the form is valid but offline, nothing is saved and no message
                // appears.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var result = await _chickenRemovalService.CreateChickenRemovalAsync(_chickenRemovalModel);
                    // The Guid from the server is written into the model before the broadcast, so
                    // "ChickenRemovalAdded" subscribers receive the record with its id.
                    Guid = result.Guid;

                    MessagingCenter.Send(this, "ChickenRemovalAdded", _chickenRemovalModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"), 
                        _languageService.GetString("str_DataSaved"), 
                        "Ok");

                    // ClearForm replaces _chickenRemovalModel rather than editing it, so the
                    // instance just broadcast keeps its saved values.
                    ClearForm();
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

        private void ClearForm()
        {
            // These values are read before the model is replaced, because the getters read
            // _chickenRemovalModel. House, method, transaction date and handler carry over to the
            // next entry, while counts, note and handling time reset.
            var transactionDate = TransactionDate;
            var handlingBy = HandlingBy;

            _chickenRemovalModel = new ChickenRemovalModel(SelectedFarmHouse.HouseGuid);
            // The selected method object does not change, so its setter would not fire. The Id is
            // therefore copied into the new model by hand.
            RemovalMethodId = SelectedChickenRemovalMethod.Id;
            // Going through this type's setter also sets HandlingDate, and the explicit assignment
            // below sets it again to the same value.
            TransactionDate = transactionDate;

            NoOfDead = 0;
            NoOfRemoval = 0;
            HandlingDate = transactionDate;
            HandlingTime = new TimeSpan(17, 0, 0);
            HandlingBy = handlingBy;
            Note = string.Empty;
        }
    }
}
