/*
 * Asynchronous house-clean contract keyed by GUID strings: list per house, create returning a
 * HouseCleanDto, and edit and delete that complete without a result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IHouseCleanService
    {
        Task<List<HouseCleanModel>> GetHouseCleansAsync(string houseGuid);
        Task<HouseCleanDto> CreateHouseCleanAsync(HouseCleanModel houseCleanModel);
        Task EditHouseCleanAsync(HouseCleanModel houseCleanModel);
        Task DeleteHouseCleanAsync(string houseCleanGuid);
    }
}
