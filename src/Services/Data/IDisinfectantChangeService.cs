/*
 * Declares the disinfectant change contract: a house Guid picks the list to read, create returns a
 * DisinfectantChangeDto, and edit and delete give back only a completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Disinfectant changes of one house.
    /// </summary>
    public interface IDisinfectantChangeService
    {
        Task<List<DisinfectantChangeModel>> GetDisinfectantChangesAsync(string houseGuid);
        Task<DisinfectantChangeDto> CreateDisinfectantChangeAsync(DisinfectantChangeModel disinfectantChangeModel);
        Task EditDisinfectantChangeAsync(DisinfectantChangeModel disinfectantChangeModel);
        Task DeleteDisinfectantChangeAsync(string disinfectantChangeGuid);
    }
}
