/*
 * Creates chicken weight records from the form held in ChickenWeightBaseViewModel. Submit
 * validates the form, calls the service, stores the returned Guid, broadcasts
 * "ChickenWeightAdded", and shows a confirmation. It then clears the form while keeping the event
 * date and the breeding selection for the next entry.
 */
using System;
using System.Windows.Input;
using PoutryApps.Models;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenWeightCreateViewModel : ChickenWeightBaseViewModel
    {
        public ChickenWeightCreateViewModel(Page page) : base(page)
        {
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation shows its own dialogs; when offline the command does nothing.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var result = await _chickenWeightService.CreateChickenWeightAsync(_chickenWeightModel);
                    // The Guid returned by the service is written into the model before it is
                    // broadcast.
                    Guid = result.Guid;
                    MessagingCenter.Send(this, "ChickenWeightAdded", _chickenWeightModel);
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
                IsBusy = false;
            }
        }

        private void ClearForm()
        {
            var eventDate = EventDate;
            // The model reference is replaced first, so the object already sent with
            // "ChickenWeightAdded" is not the one being reset.
            _chickenWeightModel = new ChickenWeightModel(SelectedFarmHouse.HouseGuid);
            // The self-assignment reruns the setter, which copies the current breeding's Guid and
            // name into the new model.
            SelectedBreeding = SelectedBreeding;
            EventDate = eventDate;
            // Each sample setter triggers CalculateAvgWeight, so AvgWeight is already 0 once all
            // four are cleared.
            FirstAvgWeight = 0;
            SecondAvgWeight = 0;
            ThirdAvgWeight = 0;
            FourthAvgWeight = 0;
            HarvestingSize = 0;
            AvgWeight = 0;
            Note = string.Empty;
        }
    }
}
