/*
 * Reads and writes records of disinfectant use for a farm house through the remote API, mapping
 * between DisinfectantUseModel and DisinfectantUseDto field by field. The list query's URL holds
 * both the house guid and the current language key. A second query looks up a single use by farm
 * and disinfection target and keeps only its lot and dosing. Create, edit and delete send one
 * request each with the user token from settings, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    public class DisinfectantUseService : IDisinfectantUseService
    {
        readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        /// <summary>
        /// Used only to add the language key to the list URL.
        /// </summary>
        private readonly ILanguageService _languageService;

        public DisinfectantUseService(IGenericRepository genericRepository, ISettingService settingService, ILanguageService languageService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
            _languageService = languageService;
        }

        public async Task<List<DisinfectantUseModel>> GetDisinfectantUsesAsync(string houseGuid)
        {
            try
            {
                // A missing current language gives a null key, which string interpolation turns
                // into nothing: house "h1" gives "{DisinfectantUse}/h1/" instead of
                // "{DisinfectantUse}/h1/en".
                var langKey = _languageService.CurrentLanguage?.LangKey;

                // An empty house guid returns an empty list with no request.
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<DisinfectantUseModel>();

                var url = $"{APISettings.DisinfectantUse}/{houseGuid}/{langKey}";
                var disinfectantUseList = await _genericRepository.GetAsync<List<DisinfectantUseDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);

                // The DTO's FarmHouseGuid becomes the model's HouseGuid and every other field
                // keeps its name; this includes the target name, which create and edit do not send
                // back.
                return disinfectantUseList.Select(mu => new DisinfectantUseModel()
                {
                    EventDate = mu.EventDate,
                    HouseGuid = mu.FarmHouseGuid,
                    Guid = mu.Guid,
                    DisinfectantLotGuid = mu.DisinfectantLotGuid,
                    DisinfectantLotNumber = mu.DisinfectantLotNumber,
                    DisinfectantName = mu.DisinfectantName,
                    ResponsiblePerson = mu.ResponsiblePerson,
                    DisinfectantUseMethod = mu.DisinfectantUseMethod,
                    DisinfectionTagertId = mu.DisinfectionTagertId,
                    DisinfectionTagerName = mu.DisinfectionTagerName,
                    Dosing = mu.Dosing,
                    Equipment = mu.Equipment,
                    Note = mu.Note
                }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DisinfectantUseModel> GetDisinfectantUseByDisinfectionTagertAsync(string farmGuid, int disinfectionTagertId)
        {
            try
            {
                // The early empty result needs both inputs to be missing, e.g. guid "" with id 0;
                // guid "" with id 3 still sends "{DisinfectantUseByDisinfectionTagert}//3".
                if (string.IsNullOrEmpty(farmGuid) && disinfectionTagertId <= 0)
                    return new DisinfectantUseModel();

                var url = string.Format("{0}/{1}/{2}", APISettings.DisinfectantUseByDisinfectionTagert, farmGuid, disinfectionTagertId);
                var disinfectantUse = await _genericRepository.GetAsync<DisinfectantUseDto>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);

                // Only the lot guid and dosing are copied from the response; every other field of
                // the returned model keeps its default value.
                return new DisinfectantUseModel()
                {
                    DisinfectantLotGuid = disinfectantUse.DisinfectantLotGuid,
                    Dosing = disinfectantUse.Dosing,
                };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DisinfectantUseDto> CreateDisinfectantUseAsync(DisinfectantUseModel disinfectantUseModel)
        {
            try
            {
                // Guid is left unset for a new record, and the model's HouseGuid is sent as
                // FarmHouseGuid; the lot number and disinfectant name go along with the lot guid.
                var disinfectantUse = new DisinfectantUseDto
                {
                    EventDate = disinfectantUseModel.EventDate,
                    FarmHouseGuid = disinfectantUseModel.HouseGuid,
                    DisinfectantLotGuid = disinfectantUseModel.DisinfectantLotGuid,
                    DisinfectantLotNumber = disinfectantUseModel.DisinfectantLotNumber,
                    DisinfectantName = disinfectantUseModel.DisinfectantName,
                    ResponsiblePerson = disinfectantUseModel.ResponsiblePerson,
                    DisinfectantUseMethod = disinfectantUseModel.DisinfectantUseMethod,
                    DisinfectionTagertId = disinfectantUseModel.DisinfectionTagertId,
                    Dosing = disinfectantUseModel.Dosing,
                    Equipment = disinfectantUseModel.Equipment,
                    Note = disinfectantUseModel.Note
                };

                var response = await _genericRepository.PostAsync<DisinfectantUseDto>(APISettings.BaseUrl, APISettings.DisinfectantUse, disinfectantUse, _settingsService.UserTokkenSetting);

                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditDisinfectantUseAsync(DisinfectantUseModel disinfectantUseModel)
        {
            try
            {
                // This is the same mapping as create plus Guid; the path carries no id, so the
                // body's Guid is what names the record.
                var disinfectantUse = new DisinfectantUseDto
                {
                    EventDate = disinfectantUseModel.EventDate,
                    FarmHouseGuid = disinfectantUseModel.HouseGuid,
                    DisinfectantLotGuid = disinfectantUseModel.DisinfectantLotGuid,
                    DisinfectantLotNumber = disinfectantUseModel.DisinfectantLotNumber,
                    DisinfectantName = disinfectantUseModel.DisinfectantName,
                    ResponsiblePerson = disinfectantUseModel.ResponsiblePerson,
                    DisinfectantUseMethod = disinfectantUseModel.DisinfectantUseMethod,
                    DisinfectionTagertId = disinfectantUseModel.DisinfectionTagertId,
                    Dosing = disinfectantUseModel.Dosing,
                    Equipment = disinfectantUseModel.Equipment,
                    Note = disinfectantUseModel.Note,
                    Guid = disinfectantUseModel.Guid
                };

                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.DisinfectantUse, disinfectantUse, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteDisinfectantUseAsync(string disinfectantUseGuid)
        {
            try
            {
                // A null or empty guid throws ServiceException "str_RecordNotFound" before any
                // request is made.
                if (string.IsNullOrEmpty(disinfectantUseGuid))
                    throw new PoutrySharedViewModels.Exceptions.ServiceException(new PoutrySharedViewModels.Response.ErrorResponse("str_RecordNotFound"));

                var url = $"{APISettings.DisinfectantUse}/{disinfectantUseGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
