/*
 * Saves or deletes one chicken weight record through the weight service, then announces the change
 * on MessagingCenter with this view model as sender. The list view model reads the sender's
 * Iterator, the row position passed to the constructor, to replace or remove that row. The model
 * and the services are inherited fields. Each action validates or confirms first, then checks
 * connectivity, then calls the service, sends the message, shows a dialog and navigates back.
 */
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// This view model connects the data with the ui.
    /// </summary>
    public class ChickenWeightUpdateViewModel : ChickenWeightBaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChickenWeightUpdateViewModel"/> class.
        /// </summary>
        /// <param name="page">The current page.</param>
        /// <param name="chickenWeightModel">The chicken weight model.</param>
        /// <param name="iterator">The iterator.</param>
        public ChickenWeightUpdateViewModel(Page page, Models.ChickenWeightModel chickenWeightModel, int iterator) : base(page, chickenWeightModel, iterator)
        {
        }

        #region properties

        /// <summary>
        /// Gets the command to start the submit.
        /// </summary>
        public ICommand SubmitCommand
        {
            get { return new Command(OnUpdateAsync); }
        }

        /// <summary>
        /// Gets the command to start the delete.
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return new Command(OnDelete); }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Called when [update asynchronous].
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
                // Validate data
                if (await this.IsModelValid() == false)
                {
                    // A failed validation returns before IsBusy is set, though the finally block
                    // still clears IsBusy.
                    return;
                }

                if (!this._connectionService.IsConnected)
                {
                    // When offline the edit is dropped without any dialog.
                    return;
                }

                this.IsBusy = true;
                await _chickenWeightService.EditChickenWeightAsync(this._chickenWeightModel);

                // Sending only after the service call succeeds keeps the list from showing unsaved
                // edits, since a throw skips this line.
                MessagingCenter.Send(this, "ChickenWeightEdited", _chickenWeightModel);
                await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                await _navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {
                // Exceptions from the service, the dialog or navigation all end here, and no
                // message has been sent if the service call threw.
                await this._exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Called when [delete].
        /// </summary>
        private async void OnDelete()
        {
            try
            {
                // Confirmation runs before the null and connectivity checks, so a declined prompt
                // never touches the model.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No")) == false)
                {
                    return;
                }

                if (this._chickenWeightModel == null || this._connectionService.IsConnected == false)
                {
                    return;
                }

                this.IsBusy = true;
                await this._chickenWeightService.DeleteChickenWeightAsync(this._chickenWeightModel.Guid);

                // Receivers compare the model's HouseGuid with their own before removing the row
                // at this view model's Iterator.
                MessagingCenter.Send(this, "ChickenWeightDeleted", this._chickenWeightModel);
                await this._dialogService.ShowDialog(this._languageService.GetString("str_Successfully"),this._languageService.GetString("str_DataSaved"), "Ok");
                await this._navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {
                await this._exceptionHandlerService.HandleException(ex);
            }

            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion
    }
}
