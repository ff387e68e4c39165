/*
 * Keeps the farm's disinfectant lots in step with the remote API: it reads the lot list for the
 * farm held in settings, and creates, edits and deletes single lots. Each method converts between
 * DisinfectantLotModel and DisinfectantLotDto by copying fields. It then sends the request through
 * the generic repository with the user token from settings, and keeps no state of its own between
 * calls. Create and edit stamp the current farm guid onto the DTO, so the settings must hold a
 * farm before they run.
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
    public class DisinfectantLotService : IDisinfectantLotService
    {
        /// <summary>
        /// Shared HTTP access; every call here passes the base URL, a relative path and the token.
        /// </summary>
        readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public DisinfectantLotService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// The farm comes from settings rather than from a parameter, so the list follows whichever
        /// farm is currently chosen; the DTO's FarmGuid is not copied into the model.
        /// </summary>
        public async Task<List<DisinfectantLotModel>> GetDisinfectantLotsAsync()
        {
            try
            {
                var url = $"{APISettings.DisinfectantLot}/{_settingsService.FarmGuidSetting}";
                var disinfectantLotsList = await _genericRepository.GetAsync<List<DisinfectantLotDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);

                return disinfectantLotsList.Select(ml => new DisinfectantLotModel()
                {
                    Guid = ml.Guid,
                    LotNumber = ml.LotNumber,
                    DisinfectantGuid = ml.DisinfectantGuid,
                    DisinfectantName = ml.DisinfectantName,
                    IsFinished = ml.IsFinished
                }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DisinfectantLotDto> CreateDisinfectantLotAsync(DisinfectantLotModel disinfectantLotModel)
        {
            try
            {
                // Guid is left unset because the record has no identity yet; the DTO that the POST
                // returns goes back to the caller as is.
                var disinfectantLot = new DisinfectantLotDto
                {
                    LotNumber = disinfectantLotModel.LotNumber,
                    DisinfectantGuid = disinfectantLotModel.DisinfectantGuid,
                    DisinfectantName = disinfectantLotModel.DisinfectantName,
                    IsFinished = disinfectantLotModel.IsFinished,
                    FarmGuid = _settingsService.FarmGuidSetting
                };

                var response = await _genericRepository.PostAsync<DisinfectantLotDto>(APISettings.BaseUrl, APISettings.DisinfectantLot, disinfectantLot, _settingsService.UserTokkenSetting);

                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditDisinfectantLotAsync(DisinfectantLotModel disinfectantLotModel)
        {
            try
            {
                // Unlike create, this carries the Guid over, because the PUT goes to the
                // collection path and the path itself holds no id.
                var disinfectantLot = new DisinfectantLotDto
                {
                    FarmGuid = _settingsService.FarmGuidSetting,
                    LotNumber = disinfectantLotModel.LotNumber,
                    DisinfectantGuid = disinfectantLotModel.DisinfectantGuid,
                    DisinfectantName = disinfectantLotModel.DisinfectantName,
                    IsFinished = disinfectantLotModel.IsFinished,
                    Guid = disinfectantLotModel.Guid
                };

                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.DisinfectantLot, disinfectantLot, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteDisinfectantLotAsync(string disinfectantLotGuid)
        {
            try
            {
                // A null or empty guid stops here with a ServiceException keyed
                // "str_RecordNotFound" before any request is sent, and the catch below passes it
                // on to the caller.
                if (string.IsNullOrEmpty(disinfectantLotGuid))
                    throw new PoutrySharedViewModels.Exceptions.ServiceException(new PoutrySharedViewModels.Response.ErrorResponse("str_RecordNotFound"));

                // The lot is named in the path, e.g. guid "abc" gives "{DisinfectantLot}/abc".
                var url = $"{APISettings.DisinfectantLot}/{disinfectantLotGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
