/*
 * Wraps the expense-transaction REST endpoints: a list read scoped to one farm house, and create,
 * update and delete calls, each sent through the generic repository with UserTokkenSetting from
 * the settings service. Nothing is cached, so every read reaches the server. DTOs and models are
 * converted by hand in each method. The read maps ExpenseName, while the writes send only the
 * guids and TotalCost.
 */
using PoutrySharedViewModels.Dto;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

using PoutryApps.Settings;
using PoutrySharedViewModels.Response;
using PoutrySharedViewModels.Exceptions;

namespace PoutryApps.Services.Data
{
    public class ExpenseTransactionService : IExpenseTransactionService
    {
        #region constructor

        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public ExpenseTransactionService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        #endregion
        public async Task<List<ExpenseTransactionModel>> GetExpenseTransactionsByFarmHouseGuid(string farmHouseGuid)
        {
            try
            {
                // A null or empty farm house guid yields a new empty list, and no request is made.
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new List<ExpenseTransactionModel>();
                }
                // The farm house guid is a path segment, so house h1 gives
                // {ExpenseTransaction}/h1.
                var endpoint = $"{APISettings.ExpenseTransaction}/{farmHouseGuid}";
                var response = await _genericRepository.GetAsync<List<ExpenseTransactionDto>>(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);
                // Each DTO becomes one model with its five fields copied; ExpenseName comes only
                // from the server's response, since the writes below never send it.
                return response.Select(b => new ExpenseTransactionModel
                {
                    Guid = b.Guid,
                    FarmHouseGuid = b.FarmHouseGuid,
                    ExpenseGuid = b.ExpenseGuid,
                    ExpenseName = b.ExpenseName,
                    TotalCost = b.TotalCost

                }).ToList();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<ExpenseTransactionDto> CreateExpenseTransactionAsync(ExpenseTransactionModel expenseTransactionModel)
        {
            try
            {
                // No Guid is set on a create; the transaction is tied to a house and an expense
                // type by their guids, with TotalCost as the amount.
                var model = new ExpenseTransactionDto
                {
                    FarmHouseGuid = expenseTransactionModel.FarmHouseGuid,
                    ExpenseGuid = expenseTransactionModel.ExpenseGuid,
                    TotalCost = expenseTransactionModel.TotalCost
                };
                var response = await _genericRepository.PostAsync<ExpenseTransactionDto>(APISettings.BaseUrl, APISettings.ExpenseTransaction, model, _settingsService.UserTokkenSetting);
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<ExpenseTransactionDto> UpdateExpenseTransactionAsync(ExpenseTransactionModel expenseTransactionModel)
        {
            try
            {
                // The update sends the same fields as the create plus the record's Guid, to the
                // same ExpenseTransaction endpoint via PUT.
                var model = new ExpenseTransactionDto
                {
                    Guid = expenseTransactionModel.Guid,
                    FarmHouseGuid = expenseTransactionModel.FarmHouseGuid,
                    ExpenseGuid = expenseTransactionModel.ExpenseGuid,
                    TotalCost = expenseTransactionModel.TotalCost
                };
                var response = await _genericRepository.PutAsync<ExpenseTransactionDto>(APISettings.BaseUrl, APISettings.ExpenseTransaction, model, _settingsService.UserTokkenSetting);
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task DeleteExpenseTransactionAsync(string expenseTransactionGuid)
        {
            try
            {
                // An empty guid is refused with a ServiceException carrying str_RecordNotFound
                // before the DELETE endpoint is built; the bare throw in the catch passes it and
                // any repository error up unchanged.
                if (string.IsNullOrEmpty(expenseTransactionGuid))
                {
                    throw new ServiceException(
                           new ErrorResponse(
                               "str_RecordNotFound"));
                }
                var endpoint = $"{APISettings.ExpenseTransaction}/{expenseTransactionGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
