/*
 * Declares expense operations in which reads take a farm house Guid and both create and update
 * return an ExpenseTransactionDto, unlike services whose edit returns nothing; delete goes by the
 * expense Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Expenses booked against a farm house.
    /// </summary>
    public interface IExpenseTransactionService
    {
        Task<List<ExpenseTransactionModel>> GetExpenseTransactionsByFarmHouseGuid(string farmHouseGuid);
        Task<ExpenseTransactionDto> CreateExpenseTransactionAsync(ExpenseTransactionModel expenseTransactionModel);
        Task<ExpenseTransactionDto> UpdateExpenseTransactionAsync(ExpenseTransactionModel expenseTransactionModel);
        Task DeleteExpenseTransactionAsync(string expenseTransactionGuid);
    }
}
