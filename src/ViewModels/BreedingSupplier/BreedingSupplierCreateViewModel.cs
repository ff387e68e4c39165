/*
 * Backs the popup form that adds a breed supplier. Submit checks that a name is present and that
 * the device is online, posts the supplier and stores the returned Guid on the model. It then
 * sends a BreedingSupplierAdded message with that model and starts a fresh, empty model for the
 * next entry. Only Cancel closes the popup. Failures go to the exception handler, and IsBusy is
 * cleared in every case.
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

namespace PoutryApps.ViewModels.BreedingSupplier
{
    /// <summary>
    /// Popup form that adds a breed supplier; a saved supplier is broadcast so an open placement
    /// form can add and select it.
    /// </summary>
    public class BreedingSupplierCreateViewModel : BaseViewModel, IModelValidation
    {
        #region Fields
        private readonly IBreedingSupplierService _breedingSupplierService;
        /// <summary>
        /// The model the form edits; a new instance replaces it after every save.
        /// </summary>
        private BreedingSupplierModel _breedingSupplier;
        #endregion

        #region Constructor
        public BreedingSupplierCreateViewModel(Page page) : base(page)
        {
            _breedingSupplierService = AppContainer.Resolve<IBreedingSupplierService>();
            _breedingSupplier = new BreedingSupplierModel();
        }
        #endregion

        #region Properties
        public string BreedingSupplierName
        {
            get => _breedingSupplier.BreedingSupplierName;
            set
            {
                _breedingSupplier.BreedingSupplierName = value;
                OnPropertyChanged(nameof(BreedingSupplierName));
            }
        }

        public string Guid
        {
            get => _breedingSupplier.Guid;
            set
            {
                _breedingSupplier.Guid = value;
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
                // Validation comes first and reports an empty name even when offline. An offline
                // submit ends silently.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var result = await _breedingSupplierService.CreateBreedingSupplierAsync(_breedingSupplier);
                    // The server's Guid is stored before the broadcast, so subscribers get a
                    // supplier they can select by id.
                    Guid = result.Guid;

                    // Subscribers must register with BreedingSupplierCreateViewModel as the sender
                    // type and the name BreedingSupplierAdded to receive this.
                    MessagingCenter.Send(this, "BreedingSupplierAdded", _breedingSupplier);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    // Runs after the success alert's task completes, leaving the popup open for
                    // another supplier.
                    ClearForm();
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Runs on every path, including the invalid and offline cases where IsBusy was
                // never raised.
                IsBusy = false;
            }
        }

        private void ClearForm()
        {
            // A new model, so the supplier just handed to subscribers keeps its name.
            _breedingSupplier = new BreedingSupplierModel();
            BreedingSupplierName = string.Empty;
        }

        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(BreedingSupplierName))
            {
                // Shows the required-field message; the button label is a literal Ok.
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_EnterInformationRequired"), "Ok");
                return false;
            }

            return true;
        }
        #endregion
    }
}
