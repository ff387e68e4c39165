/*
 * Declares list, create, edit and delete for water line cleanings, reading by house Guid and
 * deleting by the cleaning's own Guid; only create yields a CleanWaterLineDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Water line cleanings of one house.
    /// </summary>
    public interface ICleanWaterLineService
    {
        Task<List<CleanWaterLineModel>> GetCleanWaterLinesAsync(string houseGuid);
        Task<CleanWaterLineDto> CreateCleanWaterLineAsync(CleanWaterLineModel cleanWaterLineModel);
        Task EditCleanWaterLineAsync(CleanWaterLineModel cleanWaterLineModel);
        Task DeleteCleanWaterLineAsync(string cleanWaterLineGuid);
    }
}
