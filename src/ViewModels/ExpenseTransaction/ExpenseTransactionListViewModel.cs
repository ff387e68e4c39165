/*
 * Lists the expense transactions of the current farm house with a running total, and keeps the
 * list in step with the create and detail pages. The constructor subscribes to the added, edited
 * and deleted messages. In the background it then loads farm houses, hooks house changes to a
 * reload, and loads the list. Each message updates the collection in place when it exists and
 * triggers a full reload when it does not. The total is recomputed on every collection change.
 * Choosing a row opens the detail page on a clone and clears the selection.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views.ExpenseTransaction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.ExpenseTransaction
{
    public class ExpenseTransactionListViewModel : PoutryAppViewModel
    {
        private readonly IExpenseTransactionService _expenseTransactionService;

        private ObservableCollection<ExpenseTransactionModel> _expenseTransactions;
        private ExpenseTransactionModel _selectedExpenseTransaction;
        private decimal _totalExpenses;
        public ExpenseTransactionListViewModel(Page page) : base(page)
        {
            _expenseTransactionService = AppContainer.Resolve<IExpenseTransactionService>();

            MessagingCenter.Subscribe<ExpenseTransactionCreateViewModel, ExpenseTransactionModel>(this, "ExpenseTransactionAdded",
                (expenseTransactionCreateViewModel, expenseTransactionModel) =>
                {
                    OnExpenseTransactionAdded(expenseTransactionModel);
                });
            
            MessagingCenter.Subscribe<ExpenseTransactionDetailViewModel, ExpenseTransactionModel>(this, "ExpenseTransactionEdited",
                (expenseTransactionDetailViewModel, expenseTransactionModel) =>
                {
                    OnExpenseTransactionEdited(expenseTransactionDetailViewModel, expenseTransactionModel);
                });

            MessagingCenter.Subscribe<ExpenseTransactionDetailViewModel, ExpenseTransactionModel>(this, "ExpenseTransactionDeleted",
                (expenseTransactionDetailViewModel, expenseTransactionModel) =>
                {
                    OnExpenseTransactionDeleted(expenseTransactionDetailViewModel, expenseTransactionModel);
                });

            // The task is not awaited. OnStartup runs after LoadFarmHouseAsync, so LoadListData
            // queries with the HouseGuid left by the house load.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        /// <summary>
        /// Changing the farm house reloads the list for the new HouseGuid.
        /// </summary>
        private void OnFarmHouseSelected(object sender, EventArgs e) { OnRefresh(); }

        #region Properties
        
        public ObservableCollection<ExpenseTransactionModel> ExpenseTransactions
        {
            get => _expenseTransactions;
            set
            {
                _expenseTransactions = value;
                OnPropertyChanged(nameof(ExpenseTransactions));
                    
                // The total follows the collection: replaced, or changed by Add, replace-by-index
                // and RemoveAt below.
                TotalExpenses = _expenseTransactions.Sum(x => x.TotalCost);
                // Example: rows costing 10 and 25 give a total of 35, and removing the 10 row
                // recomputes it to 25.
                value.CollectionChanged += (s, e) => TotalExpenses = value.Sum(x => x.TotalCost);
            }
        }

        /// <summary>
        /// A non-null value opens the detail page. OnItemSelected then sets null, which re-enters
        /// this setter and stops at the null check.
        /// </summary>
        public ExpenseTransactionModel SelectedExpenseTransaction
        {
            get => _selectedExpenseTransaction;
            set
            {
                _selectedExpenseTransaction = value;
                OnPropertyChanged(nameof(SelectedExpenseTransaction));

                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public decimal TotalExpenses
        {
            get => _totalExpenses;
            set
            {
                _totalExpenses = value;
                OnPropertyChanged(nameof(TotalExpenses));
            }
        }

        #endregion

        #region Commands

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        #endregion

        #region Private Methods

        private async void OnAddCommand()
        {
            // Ignored while a load is in progress.
            if (!IsBusy)
            {
                await _navigationService.NavigateToAsync(Page,
                    new ExpenseTransactionCreateView());
            }
        }

        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;
                await LoadListData();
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

        /// <summary>
        /// The startup load shows the loading dialog instead of setting IsBusy first; finally still
        /// resets IsBusy.
        /// </summary>
        private async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                await LoadListData();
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

        private void OnExpenseTransactionAdded(ExpenseTransactionModel expenseTransactionModel)
        {
            // Transactions saved under another house are dropped: a list for house A ignores one
            // saved under house B.
            if (expenseTransactionModel.FarmHouseGuid != HouseGuid) return;
            // Before the first load, a reload fetches the new item from the service instead of
            // starting a one-item list.
            if (ExpenseTransactions == null)
            {
                OnRefresh();
                return;
            }
                
            ExpenseTransactions.Add(expenseTransactionModel);
        }

        private void OnExpenseTransactionEdited(ExpenseTransactionDetailViewModel expenseTransactionDetailViewModel, ExpenseTransactionModel expenseTransactionModel)
        {
            if (ExpenseTransactions == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the row index captured when the detail page opened. An index outside the
            // list, such as 3 in a three-row list, is ignored.
            if (expenseTransactionDetailViewModel.Iterator >= 0 && expenseTransactionDetailViewModel.Iterator < ExpenseTransactions.Count)
            {
                // Replacing by index raises CollectionChanged, which recomputes TotalExpenses.
                ExpenseTransactions[expenseTransactionDetailViewModel.Iterator] = expenseTransactionModel;
            }
        }

        private void OnExpenseTransactionDeleted(ExpenseTransactionDetailViewModel expenseTransactionDetailViewModel, ExpenseTransactionModel expenseTransactionModel)
        {
            if (ExpenseTransactions == null)
            {
                OnRefresh();
                return;
            }

            if (expenseTransactionDetailViewModel.Iterator >= 0 && expenseTransactionDetailViewModel.Iterator < ExpenseTransactions.Count)
            {
                // Removing by index also raises CollectionChanged, so the total drops by that
                // row's cost.
                ExpenseTransactions.RemoveAt(expenseTransactionDetailViewModel.Iterator);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedExpenseTransaction != null)
            {
                // The row's position becomes the detail view model's Iterator, which the edited
                // and deleted handlers use.
                int index = ExpenseTransactions.IndexOf(SelectedExpenseTransaction);
                ExpenseTransactionDetailView detailView = new ExpenseTransactionDetailView();
                // A clone is passed so that edits on the detail page do not touch the listed row
                // before a save.
                detailView.BindingContext = new ExpenseTransactionDetailViewModel(detailView, SelectedExpenseTransaction.Clone(), index);
                await _navigationService.NavigateToAsync(Page, detailView);
                // Clearing the selection lets the same row be chosen again.
                SelectedExpenseTransaction = null;
            }
        }

        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                // Rows are fetched for the current HouseGuid only; with no connection the list
                // stays unchanged.
                List<ExpenseTransactionModel> expenseTransactionModels = await _expenseTransactionService.GetExpenseTransactionsByFarmHouseGuid(HouseGuid);
                ExpenseTransactions = new ObservableCollection<ExpenseTransactionModel>(expenseTransactionModels);
            }
        }

        #endregion
    }
}
