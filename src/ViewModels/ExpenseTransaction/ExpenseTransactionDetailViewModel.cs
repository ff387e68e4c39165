/*
 * Edit and delete page for one expense transaction. The list view model builds it with a clone of
 * the chosen row and that row's index. Saving or deleting sends "ExpenseTransactionEdited" or
 * "ExpenseTransactionDeleted" with this view model as sender, and the list uses its Iterator to
 * replace or remove the row. Each action then shows a success dialog and navigates back.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.ExpenseTransaction
{
    public class ExpenseTransactionDetailViewModel : ExpenseTransactionBaseViewModel
    {
        public ExpenseTransactionDetailViewModel(Page page, ExpenseTransactionModel expenseTransactionModel, int iterator) : base(page, expenseTransactionModel, iterator)
        { }

        public ICommand SubmitCommand => new Command(OnUpdate);
        public ICommand DeleteCommand => new Command(OnDelete);

        #region Private Methods

        private async void OnUpdate()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Only the clone has been changed, so the listed row stays as it was until the
                    // Edited message replaces it.
                    await _expenseTransactionService.UpdateExpenseTransactionAsync(_expenseTransaction);

                    // This instance is the sender so the receiver can read its Iterator.
                    MessagingCenter.Send(this, "ExpenseTransactionEdited", _expenseTransaction);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
                }

            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Resets IsBusy even when validation failed and it was never set.
                IsBusy = false;
            }
        }

        private async void OnDelete()
        {
            try
            {
                // The user must confirm before any delete work runs.
                bool answer = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"),
                    _languageService.GetString("str_Yes"),
                    _languageService.GetString("str_No"));

                // Declining, a null model or no connection ends the method with no effect.
                if (answer && _expenseTransaction != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // The delete is keyed only on the transaction's Guid.
                    await _expenseTransactionService.DeleteExpenseTransactionAsync(_expenseTransaction.Guid);

                    MessagingCenter.Send(this, "ExpenseTransactionDeleted", _expenseTransaction);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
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

        #endregion

    }
}
