/*
 * Declares the entry disinfection contract keyed by house Guid; create returns an
 * EnterHouseDisinfectionHeaderDto rather than a plain record DTO, and edit and delete by Guid
 * return only a completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Disinfection checks before entering a house.
    /// </summary>
    public interface IEnterHouseDisinfectionService
    {
        Task<List<EnterHouseDisinfectionModel>> GetEnterHouseDisinfectionsAsync(string houseGuid);
        Task<EnterHouseDisinfectionHeaderDto> CreateEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel enterHouseDisinfectionModel);
        Task EditEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel enterHouseDisinfectionModel);
        Task DeleteEnterHouseDisinfectionAsync(string enterHouseDisinfectionGuid);
    }
}
