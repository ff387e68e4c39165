using PoutryApps.Models;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// This view model connects the data with the ui.
    /// </summary>
    /// <seealso cref="CleanWaterLineBaseViewModel" />
    public class CleanWaterLineCreateViewModel : CleanWaterLineBaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CleanWaterLineCreateViewModel" /> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public CleanWaterLineCreateViewModel(Page page) : base(page)
        {
        }

        #region
        /// <summary>
        /// Gets the command to start the submit.
        /// </summary>
        public ICommand SubmitCommand
        {
            // A new Command on each get; a second tap while busy is not blocked here.
            get { return new Command(OnCreateAsync); }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Called when [create asynchronous].
        /// </summary>
        private async void OnCreateAsync()
        {
            try
            {
                // Validation shows its own dialog when it fails; offline just returns with nothing
                // said.
                if (await this.IsModelValid() == false)
                {
                    return;
                }

                if (!this._connectionService.IsConnected)
                {
                    return;
                }

                this.IsBusy = true;

                var savedCleanWaterLine = await this._cleanWaterLineService.CreateCleanWaterLineAsync(this.CleanWaterLineModel);
                // The Guid given by the server is copied to the model before the message, so later
                // edits and deletes in the list can use it.
                this.Guid = savedCleanWaterLine.Guid;

                // The list adds this same model instance; ClearForm then swaps in a new model, so
                // the next entry does not alter the listed one.
                MessagingCenter.Send(this, "CleanWaterLineAdded", this.CleanWaterLineModel);

                await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                // Cleared only after a successful save. On error the form keeps what was typed.
                this.ClearForm();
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

        /// <summary>
        /// Clears the form.
        /// </summary>
        private void ClearForm()
        {
            // The date is kept so several records for the same day can be entered one after
            // another.
            var eventDate = this.EventDate;

            // The new model is tied to the currently selected house.
            this.CleanWaterLineModel =
                new CleanWaterLineModel(this.SelectedFarmHouse.HouseGuid);

            // Setting EventDate raises a change event; HouseGuid and Guid on the new model raise
            // none.
            this.EventDate = eventDate;
        }
        #endregion
    }
}
