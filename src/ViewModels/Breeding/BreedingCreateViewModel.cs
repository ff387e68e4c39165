/*
 * Backs the popup form that adds a breed. Submit validates the name, checks the connection, posts
 * the breed and copies the server's Guid into the model. It then sends a BreedingAdded message
 * carrying that model and clears the form for another entry. The popup stays open after a save and
 * only Cancel closes it. Errors are shown through the exception handler, and the busy flag is
 * always reset.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Breeding
{
    /// <summary>
    /// Popup form that adds a breed; a saved breed is broadcast so an open placement form can add
    /// and select it.
    /// </summary>
    public class BreedingCreateViewModel : BaseViewModel, IModelValidation
    {
        #region Fields
        private readonly IBreedingService _breedingService;
        /// <summary>
        /// Replaced rather than reset after each save; the form properties read and write whichever
        /// instance is current.
        /// </summary>
        private BreedingModel _breedingModel;
        #endregion

        #region Constructor
        public BreedingCreateViewModel(Page page) : base(page)
        {
            _breedingService = AppContainer.Resolve<IBreedingService>();
            _breedingModel = new BreedingModel();
        }
        #endregion

        #region Properties
        public string BreedingName
        {
            get => _breedingModel.BreedingName;
            set
            {
                _breedingModel.BreedingName = value;
                OnPropertyChanged(nameof(BreedingName));
            }
        }

        public string Guid
        {
            get => _breedingModel.Guid;
            set
            {
                _breedingModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }
        #endregion

        #region Commands
        public ICommand SubmitCommand => new Command(OnCreate);
        public ICommand CancelCommand => new Command(OnCancel);
        #endregion

        #region Methods
        private void OnCancel()
        {
            Page.Navigation.PopPopupAsync();
        }

        private async void OnCreate()
        {
            try
            {
                // When offline, the submit does nothing and shows no message. Validation runs
                // first, so an empty name is reported even when offline.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var result = await _breedingService.CreateBreedingAsync(_breedingModel);
                    // The Guid is set on the model before the message is sent, so subscribers
                    // receive the saved record's id.
                    Guid = result.Guid;

                    // Sent with this view model as the sender, so subscribers must register for
                    // BreedingCreateViewModel and the name BreedingAdded.
                    MessagingCenter.Send(this, "BreedingAdded", _breedingModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    // Runs only after the success alert's task completes.
                    ClearForm();
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Also reached when validation fails or the device is offline, cases where IsBusy
                // was never set.
                IsBusy = false;
            }
        }

        private void ClearForm()
        {
            // A new model, so the breed just handed to subscribers keeps its name.
            _breedingModel = new BreedingModel();
            BreedingName = string.Empty;
        }

        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(BreedingName))
            {
                // The button label is a literal Ok, not a resource string.
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_EnterInformationRequired"), "Ok");
                return false;
            }

            return true;
        }
        #endregion
    }
}
