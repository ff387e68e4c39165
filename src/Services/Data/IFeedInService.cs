/*
 * Asynchronous feed-in contract keyed by GUID strings: list per house, create returning a
 * FeedInDto, while edit and delete complete without a result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IFeedInService
    {
        Task<List<FeedInModel>> GetFeedInsAsync(string houseGuid);
        Task<FeedInDto> CreateFeedInAsync(FeedInModel feedInModel);
        Task EditFeedInAsync(FeedInModel feedInModel);
        Task DeleteFeedInAsync(string feedInGuid);
    }
}
