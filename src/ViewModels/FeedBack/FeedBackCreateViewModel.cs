/*
 * Creates a new feedback record from the shared form, broadcasts it to the list, and resets the
 * form for another entry without leaving the page.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.FeedBack
{
    public class FeedBackCreateViewModel : FeedBackBaseViewModel
    {
        public FeedBackCreateViewModel(Page page) : base(page)
        {

        }

        public ICommand SubmitCommand => new Command(OnCreate);

        private async void OnCreate()
        {
            try
            {
                var isValid = await IsModelValid();

                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var result = await _feedBackService.CreateFeedBackAsync(_feedBack);
                    // The server-assigned Guid is copied onto the model before it is broadcast, so
                    // later edit and delete calls from the list have an id to use.
                    _feedBack.Guid = result.Guid;

                    MessagingCenter.Send(this, "FeedBackAdded", (_feedBack));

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
            // A new model is created before clearing, passing in the current HouseGuid, so the
            // model just broadcast keeps its values. The setters then blank the fields on the new
            // model.
            _feedBack = new FeedBackModel(HouseGuid);
            AdvantagesOfFeed = string.Empty;
            DisadvantagesOfFeed = string.Empty;
            OtherComplaint = string.Empty;
            EvaluationOfFeed = string.Empty;
            OrtherIdea = string.Empty;
            CustomerRating = 0;
            SaleRating = 0;
        }
    }
}
