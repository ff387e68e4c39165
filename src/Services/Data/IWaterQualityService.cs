/*
 * Asynchronous water quality contract: per-farm-house list, create and update returning a
 * WaterQualityDto, and delete by GUID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IWaterQualityService
    {
        /// <summary>
        /// skip defaults to 0, so callers passing only the farm-house GUID send a skip value of 0.
        /// </summary>
        Task<List<WaterQualityModel>> GetWaterQualitysByFarmHouseGuid(string farmHouseGuid, int skip = 0);
        Task<WaterQualityDto> CreateWaterQualityAsync(WaterQualityModel waterQualityModel);
        Task<WaterQualityDto> UpdateWaterQualityAsync(WaterQualityModel waterQualityModel);
        Task DeleteWaterQualityAsync(string waterQualityGuid);

    }
}
