/*
 * Saves a new disinfectant lot through the base view model's lot service, announces it with the
 * DisinfectantLotAdded message that the lot list subscribes to, and then clears the form for the
 * next entry.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Adds a disinfectant lot; the form resets after each save for the next lot.
    /// </summary>
    public class DisinfectantLotCreateViewModel : DisinfectantLotBaseViewModel
    {
        public DisinfectantLotCreateViewModel(Page page) : base(page)
        {
        }

        #region Commands
        public ICommand SubmitCommand => new Command(OnCreateAsync);
        #endregion

        #region Methods
        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs first, so an invalid form shows its message even offline; a
                // valid form while offline does nothing.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var response = await _disinfectantLotService.CreateDisinfectantLotAsync(DisinfectantLotModel);
                    // The Guid from the response is written into the model before the message is
                    // sent, so the list receives the lot with that Guid.
                    Guid = response.Guid;

                    MessagingCenter.Send(this, "DisinfectantLotAdded", DisinfectantLotModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                                                    _languageService.GetString("str_DataSaved"), "Ok");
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
            // A fresh model is created before the other properties are reset. The object already
            // added to the list is therefore not blanked by the reset.
            DisinfectantLotModel = new DisinfectantLotModel();
            SelectedDisinfectant = null;
            LotNumber = string.Empty;
        }
        #endregion
    }
}
