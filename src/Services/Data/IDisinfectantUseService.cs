/*
 * Declares disinfectant use operations: a list per house Guid, a single use looked up by farm Guid
 * plus an integer target id, then create returning a DisinfectantUseDto, edit, and delete by Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Disinfectant uses per house or per disinfection target.
    /// </summary>
    public interface IDisinfectantUseService
    {
        Task<List<DisinfectantUseModel>> GetDisinfectantUsesAsync(string houseGuid);
        Task<DisinfectantUseModel> GetDisinfectantUseByDisinfectionTagertAsync(string farmGuid, int disinfectionTagertId);
        Task<DisinfectantUseDto> CreateDisinfectantUseAsync(DisinfectantUseModel disinfectantUseModel);
        Task EditDisinfectantUseAsync(DisinfectantUseModel disinfectantUseModel);
        Task DeleteDisinfectantUseAsync(string disinfectantUseGuid);
    }
}
