/*
 * Fetches one house's daily chicken count history from the ChickenTransaction route and turns each
 * ChickenTransactionResponse into a ChickenTransactionModel. The API supplies TotalIn, TotalDead,
 * TotalRemoval, TotalSold, TotalRemaining and DayOld. This code copies them without recomputing,
 * so TotalRemaining is whatever the API reports. There is no create, edit or delete here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Respone;

namespace PoutryApps.Services.Data
{
    public class ChickenTransactionService : IChickenTransactionService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public ChickenTransactionService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// A null or empty houseGuid gives an empty list and no request. Otherwise the GET goes to
        /// ChickenTransaction plus "/" plus houseGuid, and ToList builds the mapped rows in the
        /// order received.
        /// </summary>
        public async Task<List<ChickenTransactionModel>> GetChickenTransactionsAsync(string houseGuid)
        {
            try
            {
                if (!string.IsNullOrEmpty(houseGuid))
                {
                    var chickenTransactionDtos = await _genericRepository.GetAsync<List<ChickenTransactionResponse>>(
                    APISettings.BaseUrl,
                    string.Concat(APISettings.ChickenTransaction, "/", houseGuid),
                    _settingsService.UserTokkenSetting);

                    var historyChickenTransaction = chickenTransactionDtos.Select(ct => new ChickenTransactionModel
                    {
                        TotalDead = ct.TotalDead,
                        TotalIn = ct.TotalIn,
                        TotalRemaining = ct.TotalRemaining,
                        TotalRemoval = ct.TotalRemoval,
                        TotalSold = ct.TotalSold,
                        TransactionDate = ct.TransactionDate,
                        DayOld = ct.DayOld
                       
                    }).ToList();

                    return historyChickenTransaction;
                }
                else
                {
                    return new List<ChickenTransactionModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
