/*
 * Creates a new chicken-in record. The constructor starts location setup in the background. On
 * submit, the model is validated, stamped with the current position and sent to the service, and
 * the returned Guid is stored. The saved model is then broadcast as "ChickenInAdded" so an open
 * list can insert it. After a success dialog, the form is reset for the next entry, keeping the
 * transaction date.
 */
using PoutryApps.Models;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenInCreateViewModel : ChickenInBaseViewModel
    {
        public ChickenInCreateViewModel(Page page) : base(page)
        {
            // Location setup runs on a worker task so the constructor returns at once, which means
            // _position may still be unset when the user submits.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await OnInitLocation();
            });
        }

        public ICommand SubmitCommand => new Command(OnCreate);

        private async void OnCreate()
        {
            try
            {
                var isValid = await IsModelValid();
                // An invalid model or no connection ends the save silently, before IsBusy is
                // raised.
                if (!isValid || !_connectionService.IsConnected)
                    return;

                IsBusy = true;
                // Without a position fix, both coordinates are saved as 0.
                ChickenInModel.Latitude = _position?.Latitude ?? 0;
                ChickenInModel.Longitude = _position?.Longitude ?? 0;

                var response = await _chickenInService.CreateChickenInAsync(ChickenInModel);
                Guid = response.Guid;

                // The broadcast carries this exact model instance, and ClearForm assigns a fresh
                // ChickenInModel afterwards rather than mutating it, so further typing cannot
                // alter the object the list received.
                MessagingCenter.Send(this, "ChickenInAdded", ChickenInModel);
                await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                ClearForm();
            }
            catch (Exception exception)
            {
                // Failures from validation, the service or the dialog all end here, so no message
                // is sent and the form keeps its values.
                await _exceptionHandlerService.HandleException(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ClearForm()
        {
            // The date is read before the model is replaced and written back afterwards, so
            // consecutive entries keep the same date.
            var transactionDate = TransactionDate;
            // The fresh model is tied to the currently selected farm house.
            ChickenInModel = new ChickenInModel(SelectedFarmHouse.HouseGuid);
            SelectedBreeding = new BreedingModel();
            SelectedBreedingSupplier = new BreedingSupplierModel();
            TransactionDate = transactionDate;
            NoChickenIn = 0;
            CertNumber = string.Empty;
            Supplier = string.Empty;
            Note = string.Empty;
            TotalPriceOfFingerling = decimal.Zero;
            PriceOfFingerling = decimal.Zero;
            Density = 0;
            WeightOfFingerling = 0;
            Biomas = 0;
        }
    }
}
