using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Breeds, cached for the farm and also listed per farm house.
    /// </summary>
    public interface IBreedingService
    {
        Task<List<BreedingModel>> GetBreedingsAsync();
        Task<List<BreedingModel>> GetBreedingsByFarmHouseGuid(string farmHouseGuid);
        Task<BreedingDto> CreateBreedingAsync(BreedingModel breedingModel);
        Task<BreedingDto> UpdateBreedingAsync(BreedingModel breedingModel);
        Task DeleteBreedingAsync(string breedingGuid);
    }
}
