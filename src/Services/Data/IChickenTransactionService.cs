using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Read-only history of a house's chicken transactions.
    /// </summary>
    public interface IChickenTransactionService
    {
        Task<List<ChickenTransactionModel>> GetChickenTransactionsAsync(string houseGuid);
    }
}
