using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Expense types of the farm, cached after the first read.
    /// </summary>
    public interface IExpenseService
    {
        Task<List<ExpenseModel>> GetExpensesAsync();
        Task<ExpenseDto> CreateExpeneAsync(ExpenseModel expenseModel);
        Task<ExpenseDto> UpdateExpenseAsync(ExpenseModel expenseModel);
        Task DeleteExpenseAsync(string expenseGuid);
    }
}
