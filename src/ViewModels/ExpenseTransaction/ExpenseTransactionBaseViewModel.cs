/*
 * Shared state and logic for creating and editing an expense transaction. It wraps an
 * ExpenseTransactionModel, exposes its fields as bindable properties and keeps a list of expense
 * types to choose from. Both constructors resolve the services and subscribe to "ExpenseAdded"
 * from the expense popup. They then start a background task that loads expenses first and farm
 * houses second. Choosing an expense through SelectedExpense copies its Guid and name into the
 * transaction. IsModelValid checks those values and the cost before a subclass saves. The create
 * path starts from a new model; the edit path wraps the model it is given.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.Expense;
using PoutryApps.Views.Expense;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.ExpenseTransaction
{
    public class ExpenseTransactionBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IExpenseTransactionService _expenseTransactionService;
        protected readonly IExpenseService _expenseService;

        private ObservableCollection<ExpenseModel> _expenses;
        private ExpenseModel _selectedExpense;
        /// <summary>
        /// Every bindable property reads and writes this model. It is protected because the create
        /// subclass replaces it after saving, and both subclasses send it to the service.
        /// </summary>
        protected ExpenseTransactionModel _expenseTransaction;

        public ExpenseTransactionBaseViewModel(Page page) : base(page)
        {
            _expenseTransactionService = AppContainer.Resolve<IExpenseTransactionService>();
            _expenseService = AppContainer.Resolve<IExpenseService>();

            _expenseTransaction = new ExpenseTransactionModel();

            // Every subscribed live instance of this class receives the message, not only the one
            // that opened the popup, because no sender filter is given.
            MessagingCenter.Subscribe<ExpenseCreateViewModel, ExpenseModel>(this, "ExpenseAdded",
                (expenseCreateViewModel, expenseModel) =>
                {
                    OnExpenseAdded(expenseModel);
                });

            // The task is not awaited, so the constructor returns before data arrives.
            // LoadExpenses handles its own exceptions before LoadFarmHouseAsync starts.
            Task.Run(async () =>
            {
                await LoadExpenses();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Edit path: the given model is kept, so when LoadExpenses restores the selection it
        /// matches the model's existing ExpenseGuid.
        /// </summary>
        public ExpenseTransactionBaseViewModel(Page page, ExpenseTransactionModel expenseTransactionModel, int iterator) : base(page, iterator)
        {
            _expenseTransactionService = AppContainer.Resolve<IExpenseTransactionService>();
            _expenseService = AppContainer.Resolve<IExpenseService>();

            _expenseTransaction = expenseTransactionModel;

            MessagingCenter.Subscribe<ExpenseCreateViewModel, ExpenseModel>(this, "ExpenseAdded",
                (expenseCreateViewModel, expenseModel) =>
                {
                    OnExpenseAdded(expenseModel);
                });

            Task.Run(async () =>
            {
                await LoadExpenses();
                await LoadFarmHouseAsync();
            });
        }

        #region Properties
        
        public ObservableCollection<ExpenseModel> Expenses
        {
            get => _expenses;
            set
            {
                _expenses = value;
                OnPropertyChanged(nameof(Expenses));
            }
        }

        /// <summary>
        /// Choosing an expense with Guid "g1" and name "Feed" sets ExpenseGuid to "g1" and
        /// ExpensenName to "Feed". A null selection sets both to empty, which later fails
        /// IsModelValid.
        /// </summary>
        public ExpenseModel SelectedExpense
        {
            get => _selectedExpense;
            set
            {
                _selectedExpense = value;
                OnPropertyChanged(nameof(SelectedExpense));

                if (value != null)
                {
                    ExpenseGuid = value.Guid;
                    ExpensenName = value.ExpenseName;
                }
                else
                {
                    ExpenseGuid = string.Empty;
                    ExpensenName = string.Empty;
                }
            }
        }

        public string ExpenseGuid
        {
            get => _expenseTransaction.ExpenseGuid;
            set
            {
                _expenseTransaction.ExpenseGuid = value;
                OnPropertyChanged(nameof(ExpenseGuid));
            }
        }

        public string ExpensenName
        {
            get => _expenseTransaction.ExpenseName;
            set
            {
                _expenseTransaction.ExpenseName = value;
                OnPropertyChanged(nameof(ExpensenName));
            }
        }

        /// <summary>
        /// The override stores the house on the transaction's FarmHouseGuid, so the house set
        /// through HouseGuid is the one the transaction is saved under.
        /// </summary>
        public override string HouseGuid
        {
            get => _expenseTransaction.FarmHouseGuid;
            set
            {
                _expenseTransaction.FarmHouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public decimal TotalCost
        {
            get => _expenseTransaction.TotalCost;
            set
            {
                _expenseTransaction.TotalCost = value;
                OnPropertyChanged(nameof(TotalCost));
            }
        }

        #endregion

        #region Commands

        public ICommand ShowPopupCommand => new Command(OnShowPopup);

        #endregion

        #region Private Methods

        private async void OnShowPopup()
        {
            // The popup's view model sends "ExpenseAdded" on save, and OnExpenseAdded below
            // receives it.
            await Page.Navigation.PushPopupAsync(new ExpenseCreateView());
        }

        /// <summary>
        /// A type added before the first load starts the list.
        /// </summary>
        private void OnExpenseAdded(ExpenseModel expenseModel)
        {
            if (Expenses == null)
                Expenses = new ObservableCollection<ExpenseModel>();
            // Setting SelectedExpense also copies the new expense's Guid and name into the
            // transaction.
            Expenses.Add(expenseModel);
            SelectedExpense = expenseModel;
        }
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the list wholesale, then restores the selection by matching ExpenseGuid. On
        /// edit, the existing expense is found; when no item matches, a blank ExpenseModel is
        /// selected instead.
        /// </summary>
        public async Task LoadExpenses()
        {
            try
            {
                IsBusy = true;

                // With no connection the list stays as it was and no error is shown.
                if (_connectionService.IsConnected)
                {
                    List<ExpenseModel> expenses = await _expenseService.GetExpensesAsync();
                    Expenses = new ObservableCollection<ExpenseModel>(expenses);

                    // An empty result leaves SelectedExpense unchanged.
                    if (Expenses.Count > 0)
                    {
                        var expense = Expenses.FirstOrDefault(a => a.Guid == ExpenseGuid);

                        if (expense != null)
                        {
                            SelectedExpense = expense;
                        }
                        else
                        {
                            // The blank model is not part of Expenses; its Guid and name are
                            // copied into the transaction through the SelectedExpense setter.
                            SelectedExpense = new ExpenseModel();
                        }
                    }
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

        public async Task<bool> IsModelValid()
        {
            // Checks stop at the first failure, so at most one dialog is shown per call.
            if (string.IsNullOrEmpty(ExpenseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), 
                    _languageService.GetString("str_ExpenseNotSelected"), "Ok");
                return false;
            }
            
            // Zero and negative costs fail: 0.00 is rejected and 0.01 passes.
            if (TotalCost <= decimal.Zero)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), 
                    _languageService.GetString("str_InvalidCostNumber"), "Ok");
                return false;
            }

            return true;
        }

        #endregion

    }
}
