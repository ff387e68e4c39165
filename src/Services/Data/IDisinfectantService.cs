/*
 * Declares disinfectant operations with two reads, a plain one and one named as going to the
 * server, alongside create returning a DisinfectantDto, edit, and delete by Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Disinfectants of the farm.
    /// </summary>
    public interface IDisinfectantService
    {
        Task<List<DisinfectantModel>> GetDisinfectantsAsync();
        Task<List<DisinfectantModel>> GetDisinfectantsFromServerAsync();
        Task<DisinfectantDto> CreateDisinfectantAsync(DisinfectantModel disinfectantModel);
        Task EditDisinfectantAsync(DisinfectantModel disinfectantModel);
        Task DeleteDisinfectantAsync(string disinfectantGuid);
    }
}
