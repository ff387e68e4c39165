/*
 * Declares the weighing contract: a house Guid selects the list, create answers with a
 * ChickenWeightDto, and edit and delete by record Guid return only a completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Chicken weighings of one house.
    /// </summary>
    public interface IChickenWeightService
    {
        Task<List<ChickenWeightModel>> GetChickenWeightsAsync(string houseGuid);
        Task<ChickenWeightDto> CreateChickenWeightAsync(ChickenWeightModel chickenWeightModel);
        Task EditChickenWeightAsync(ChickenWeightModel chickenWeightModel);
        Task DeleteChickenWeightAsync(string chickenWeightGuid);
    }
}
