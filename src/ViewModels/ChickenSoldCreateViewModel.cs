/*
 * Creates a new chicken-sold record from the form state inherited from ChickenSoldBaseViewModel.
 * Construction starts a background location lookup. The submit command validates the form, stamps
 * the captured coordinates, posts the model to the service and broadcasts "ChickenSoldAdded" so a
 * list view can insert the record. It then shows a confirmation and resets the form for the next
 * entry, keeping the transaction date.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Models;
using PoutryApps.Services.General;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenSoldCreateViewModel : ChickenSoldBaseViewModel
    {
        public ChickenSoldCreateViewModel(Page page) : base(page)
        {
            // The location lookup runs on a thread-pool task and is not awaited, so a submit can
            // run before _position has been filled.
            _ = Task.Run(async () =>
            {
                await OnInitLocation();
            });
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // IsModelValid shows its own failure dialogs; when offline the command does
                // nothing and shows no message.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // Without a position, both coordinates are stored as 0 rather than blocking
                    // the save.
                    _chickenSoldModel.Latitude = _position?.Latitude ?? 0;
                    _chickenSoldModel.Longitude = _position?.Longitude ?? 0;
                    var result = await _chickenSoldService.CreateChickenSoldAsync(_chickenSoldModel);
                    Guid = result.Guid;
                    MessagingCenter.Send(this, "ChickenSoldAdded", _chickenSoldModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    ClearForm();
                }
            }
            catch (Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
            }
            finally
            {
                // Cleared in finally, so a failed service call or dialog also ends the busy state.
                IsBusy = false;
            }
        }
        private void ClearForm()
        {
            var transactionDate = TransactionDate;
            // A new model replaces the reference before the fields are reset, so the object
            // already sent with "ChickenSoldAdded" is not the one being reset.
            _chickenSoldModel = new ChickenSoldModel(SelectedFarmHouse.HouseGuid);
            SelectedBreeding = new BreedingModel();
            // The saved transaction date is written back so consecutive entries keep the same
            // date.
            TransactionDate = transactionDate;
            NoOfFemale = 0;
            NoOfMale = 0;
            TotalRevenue = 0;
            TotalQuantity = 0;
            PriceOfType1 = 0;
            PriceOfType2 = 0;
            PriceOfType3 = 0;
            SelectedSlaughterHouse = null;
            VehicleNumber = string.Empty;
            Note = string.Empty;
            HarvestingSize = 0;
            TotalWeightOfType1 = 0;
            TotalWeightOfType2 = 0;
            TotalWeightOfType3 = 0;
            TotalWeightPerArea = 0;
        }
    }
}
