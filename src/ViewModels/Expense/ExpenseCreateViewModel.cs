/*
 * Popup form that creates a new expense type from a single name field. OnCreate validates the form
 * and calls the service. It then copies the returned Guid into the model, sends "ExpenseAdded"
 * with that model and resets the form to a new model. The popup stays open for further entries
 * until Cancel pops it. ExpenseTransactionBaseViewModel subscribes to "ExpenseAdded" and adds and
 * selects the new expense.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Expense
{
    public class ExpenseCreateViewModel : BaseViewModel
    {
        private readonly IExpenseService _expenseService;

        /// <summary>
        /// Backing model for the bound properties; after each successful create it is replaced, not
        /// changed.
        /// </summary>
        private ExpenseModel _expenseModel;

        public ExpenseCreateViewModel(Page page) : base(page)
        {
            _expenseService = AppContainer.Resolve<IExpenseService>();

            _expenseModel = new ExpenseModel();
        }

        public string Guid
        {
            get => _expenseModel.Guid;
            set
            {
                _expenseModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string ExpenseName
        {
            get => _expenseModel.ExpenseName;
            set
            {
                _expenseModel.ExpenseName = value;
                OnPropertyChanged(nameof(ExpenseName));
            }
        }

        public ICommand SubmitCommand => new Command(OnCreate);
        public ICommand CancelCommand => new Command(OnCancel);

        private void OnCancel()
        {
            // Closes the popup without saving or sending anything.
            Page.Navigation.PopPopupAsync();
        }

        private async void OnCreate()
        {
            try
            {
                // Validation comes first; with no connection nothing is saved.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var expense = await _expenseService.CreateExpeneAsync(_expenseModel);

                    // Setting through the property stores the returned Guid on the model and
                    // raises PropertyChanged for Guid.
                    Guid = expense.Guid;

                    // Subscribers keep this instance; ClearForm starts a new one.
                    MessagingCenter.Send(this, "ExpenseAdded", _expenseModel);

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
            // The new model must be assigned before ExpenseName is cleared. Otherwise clearing
            // would blank the name on the instance subscribers just received.
            _expenseModel = new ExpenseModel();
            // Assigning through the property raises PropertyChanged, so the bound entry shows
            // empty.
            ExpenseName = string.Empty;
        }

        public async Task<bool> IsModelValid()
        {
            // Null or empty names fail; a whitespace-only name passes this check.
            if (string.IsNullOrEmpty(ExpenseName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                    _languageService.GetString("str_ExpenseNameRequired"), "Ok");
                return false;
            }

            return true;
        }
    }
}
