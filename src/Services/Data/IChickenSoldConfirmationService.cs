using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Sales waiting for confirmation, confirmed or rejected by guid.
    /// </summary>
    public interface IChickenSoldConfirmationService
    {
        Task<List<ChickenSoldConfirmationModel>> GetChickenSoldConfirmations(int confirmationStatus);
        Task ConfirmChickenSold(string guid);
        Task RejectChickenSold(string guid);
    }
}
