/*
 * Declares the contract for listing, creating, updating and deleting breeding suppliers: reads
 * return BreedingSupplierModel items, create and update both hand back a BreedingSupplierDto, and
 * delete goes by Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Breeding suppliers of the farm, cached after the first read.
    /// </summary>
    public interface IBreedingSupplierService
    {
        Task<List<BreedingSupplierModel>> GetBreedingSuppliersAsync();
        Task<BreedingSupplierDto> CreateBreedingSupplierAsync(BreedingSupplierModel breedingSupplierModel);
        Task<BreedingSupplierDto> UpdateBreedingSupplierAsync(BreedingSupplierModel breedingSupplierModel);
        Task DeleteBreedingSupplierAsync(string breedingSupplierGuid);
    }
}
