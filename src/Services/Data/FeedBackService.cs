/*
 * Wraps the feed feedback REST endpoints for farm houses: a list read scoped to one house, and
 * create, update and delete calls passed through the generic repository with UserTokkenSetting
 * from settings. Nothing is cached, so each read reaches the server. Each method copies fields
 * between the DTO and the model by hand. FarmHouseName is read from responses but never sent, and
 * Guid is sent only on update.
 */
using PoutrySharedViewModels.Dto;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Xamarin.Forms.Internals;
using PoutryApps.Settings;

using PoutrySharedViewModels.Response;
using PoutrySharedViewModels.Exceptions;

namespace PoutryApps.Services.Data
{
    public class FeedBackService:IFeedBackService
    {
        #region constructor

        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public FeedBackService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        #endregion
        public async Task<List<FeedBackModel>> GetFeedBacksByFarmHouseGuid(string farmHouseGuid)
        {
            try
            {
                // A null or empty house guid gives a new empty list and makes no request.
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new List<FeedBackModel>();
                }
                // The house guid is the last path segment, so h1 gives {FeedBack}/h1.
                var endpoint =$"{APISettings.FeedBack}/{farmHouseGuid}";
                var response = await _genericRepository.GetAsync<List<FeedBackDto>>(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);
                // Every response field, including the two ratings and the server-supplied
                // FarmHouseName, is copied one to one into the model.
                return response.Select(b => new FeedBackModel
                {
                    Guid = b.Guid,
                    FarmHouseName=b.FarmHouseName,
                    FarmHouseGuid = b.FarmHouseGuid,
                    AdvantagesOfFeed = b.AdvantagesOfFeed,
                    DisadvantagesOfFeed = b.DisadvantagesOfFeed,
                    OtherComplaint = b.OtherComplaint,
                    EvaluationOfFeed = b.EvaluationOfFeed,
                    OrtherIdea = b.OrtherIdea,
                    CustomerRating = b.CustomerRating,
                    SaleRating= b.SaleRating

                }).ToList();
            }
            catch (Exception ex)
            {
                throw ;
            }
        }
        public async Task<FeedBackDto> CreateFeedBackAsync(FeedBackModel feedBackModel)
        {
            try
            {
                // The create sends the house guid, the feedback fields and both ratings; Guid and
                // FarmHouseName are left unset.
                var model = new FeedBackDto
                {
                    FarmHouseGuid = feedBackModel.FarmHouseGuid,
                    AdvantagesOfFeed = feedBackModel.AdvantagesOfFeed,
                    DisadvantagesOfFeed = feedBackModel.DisadvantagesOfFeed,
                    OtherComplaint = feedBackModel.OtherComplaint,
                    EvaluationOfFeed = feedBackModel.EvaluationOfFeed,
                    OrtherIdea = feedBackModel.OrtherIdea,
                    CustomerRating = feedBackModel.CustomerRating,
                    SaleRating= feedBackModel.SaleRating
                };
                var response = await _genericRepository.PostAsync<FeedBackDto>(APISettings.BaseUrl, APISettings.FeedBack, model, _settingsService.UserTokkenSetting);
                // Returns the server's DTO directly; the model passed in is not updated with any
                // new Guid.
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<FeedBackDto> UpdateFeedBackAsync(FeedBackModel feedBackModel)
        {
            try
            {
                // The update matches the create but adds the Guid, and goes to the same FeedBack
                // endpoint via PUT.
                var model = new FeedBackDto
                {
                    Guid=feedBackModel.Guid,
                    FarmHouseGuid = feedBackModel.FarmHouseGuid,
                    AdvantagesOfFeed = feedBackModel.AdvantagesOfFeed,
                    DisadvantagesOfFeed = feedBackModel.DisadvantagesOfFeed,
                    OtherComplaint = feedBackModel.OtherComplaint,
                    EvaluationOfFeed = feedBackModel.EvaluationOfFeed,
                    OrtherIdea = feedBackModel.OrtherIdea,
                    CustomerRating = feedBackModel.CustomerRating,
                    SaleRating = feedBackModel.SaleRating
                };
                // The returned DTO is passed back as is, without mapping to a model.
                var response = await _genericRepository.PutAsync<FeedBackDto>(APISettings.BaseUrl, APISettings.FeedBack, model, _settingsService.UserTokkenSetting);
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task DeleteFeedBackAsync(string feedBackGuid)
        {
            try
            {
                // An empty guid throws a ServiceException with str_RecordNotFound before any
                // request; the catch rethrows it with its stack trace intact.
                if (string.IsNullOrEmpty(feedBackGuid))
                {
                    throw new ServiceException(
                           new ErrorResponse(
                               "str_RecordNotFound"));
                }
                // The feedback guid is appended to the FeedBack path, so fb1 gives {FeedBack}/fb1,
                // and it is sent as a DELETE.
                var endpoint = $"{APISettings.FeedBack}/{feedBackGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
