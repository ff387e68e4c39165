/*
 * Create form for expense transactions. It validates through the base class, saves the wrapped
 * model and copies the returned Guid onto it. It then sends "ExpenseTransactionAdded" and resets
 * the form, so more entries can be made on the same page.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.ExpenseTransaction
{
    public class ExpenseTransactionCreateViewModel : ExpenseTransactionBaseViewModel
    {
        public ExpenseTransactionCreateViewModel(Page page) : base(page)
        { }

        public ICommand SubmitCommand => new Command(OnCreate);

        #region Private Methods
        private async void OnCreate()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var expenseTransaction = await _expenseTransactionService.CreateExpenseTransactionAsync(_expenseTransaction);
                    // Copying the Guid gives the model sent to the list the identity returned by
                    // the service.
                    _expenseTransaction.Guid = expenseTransaction.Guid;

                    MessagingCenter.Send(this, "ExpenseTransactionAdded", _expenseTransaction);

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
            // The new model is built from the current HouseGuid, which is read from the old model
            // before the field is replaced. The next entry therefore stays under the same farm
            // house.
            _expenseTransaction = new ExpenseTransactionModel(HouseGuid);

            // These assignments run after the swap, so they clear the new model and raise
            // notifications, and the instance already sent is left as it was.
            TotalCost = decimal.Zero;
            SelectedExpense = new ExpenseModel();
        }
        #endregion
    }
}
