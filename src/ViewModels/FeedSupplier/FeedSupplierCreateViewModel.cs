/*
 * Creates feed suppliers from a popup form that holds only a name. OnCreate checks that the name
 * is present and saves through the service while connected. It then copies the returned Guid onto
 * the model, broadcasts FeedSupplierAdded with that model, and resets the form so the popup stays
 * open for another entry. CancelCommand closes the popup.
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

namespace PoutryApps.ViewModels.FeedSupplier
{
    public class FeedSupplierCreateViewModel : BaseViewModel, IModelValidation
    {
        private readonly IFeedSupplierService _feedSupplierService;

        /// <summary>
        /// Backing store for every bound property; it is replaced after each successful save.
        /// </summary>
        private FeedSupplierModel _feedSupplier;

        public FeedSupplierCreateViewModel(Page page) : base(page)
        {
            _feedSupplierService = AppContainer.Resolve<IFeedSupplierService>();
            _feedSupplier = new FeedSupplierModel();
        }

        public string FeedSupplierName
        {
            get { return _feedSupplier.FeedSupplierName; }
            set { _feedSupplier.FeedSupplierName = value; OnPropertyChanged("FeedSupplierName"); }
        }

        public string Guid
        {
            get { return _feedSupplier.Guid; }
            set { _feedSupplier.Guid = value; OnPropertyChanged("Guid"); }
        }

        public ICommand SubmitCommand => new Command(OnCreate);

        public ICommand CancelCommand => new Command(OnCancel);

        private void OnCancel()
        {
            // The returned task is not awaited; the popup is popped from this page's navigation.
            Page.Navigation.PopPopupAsync();
        }

        private async void OnCreate()
        {
            try
            {
                var isValid = await IsModelValid();

                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var result = await _feedSupplierService.CreateFeedSupplierAsync(_feedSupplier);
                    // Set through the property so that bindings see the new Guid before the model
                    // is broadcast.
                    Guid = result.Guid;

                    MessagingCenter.Send(this, "FeedSupplierAdded", (_feedSupplier));

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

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
            // Subscribers keep the model just sent; the name field is emptied on a new one.
            _feedSupplier = new FeedSupplierModel();
            FeedSupplierName = string.Empty;
        }

        public async Task<bool> IsModelValid()
        {
            // Only a null or empty name fails; a name made of spaces passes.
            if (string.IsNullOrEmpty(FeedSupplierName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FeedSupplierNameRequired"), "Ok");

                return false;
            }

            return true;
        }
    }
}
