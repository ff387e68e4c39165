/*
 * Declares farm-wide disinfectant lot operations; unlike the per-house services, the read takes no
 * argument, create returns a DisinfectantLotDto, and delete goes by the lot's Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Disinfectant lots of the farm.
    /// </summary>
    public interface IDisinfectantLotService
    {
        Task<List<DisinfectantLotModel>> GetDisinfectantLotsAsync();
        Task<DisinfectantLotDto> CreateDisinfectantLotAsync(DisinfectantLotModel disinfectantLotModel);
        Task EditDisinfectantLotAsync(DisinfectantLotModel disinfectantLotModel);
        Task DeleteDisinfectantLotAsync(string disinfectantLotGuid);
    }
}
