/*
 * Asynchronous feed supplier contract: its list takes no argument, unlike the house-scoped
 * services, and create and update both return a FeedSupplierDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;


namespace PoutryApps.Services.Data
{
    public interface IFeedSupplierService
    {
        Task<List<FeedSupplierModel>> GetFeedSuppliersAsync();
        Task<FeedSupplierDto> CreateFeedSupplierAsync(FeedSupplierModel feedSupplierModel);
        Task<FeedSupplierDto> UpdateFeedSupplierAsync(FeedSupplierModel feedSupplierModel);
        Task DeleteFeedSupplierAsync(string feedSupplierGuid);
    }
}
