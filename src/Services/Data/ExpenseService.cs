/*
 * Wraps the expense-type REST endpoints: a read that serves the list from the Akavache cache when
 * it holds entries and otherwise fetches and caches it, plus create, update and delete calls that
 * go straight to the repository. Every call passes UserTokkenSetting from the settings service.
 * The read and the create share one cache key: creating clears it so the next read goes to the
 * server, while update and delete leave it to expire.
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
using Akavache;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace PoutryApps.Services.Data
{
    public class ExpenseService : BaseService , IExpenseService
    {
        #region constructor

        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public ExpenseService(IGenericRepository genericRepository, ISettingService settingService, IBlobCache cache=null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        #endregion
        public async Task<List<ExpenseModel>> GetExpensesAsync()
        {
            var endpoint = $"{APISettings.Expense}";
            // A cached empty list is treated like a miss, so a list with no entries is fetched
            // again on every call rather than served from the cache.
            var expenseModels = await GetFromCache<List<ExpenseModel>>(CacheConstants.Expense);
            if (expenseModels!=null && expenseModels.Count>0)
            {
                return expenseModels;
                
            }
            var response = await _genericRepository.GetAsync<List<ExpenseDto>>(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);
            // The model is built from Guid and ExpenseName alone.
            expenseModels = response.Select(j => new ExpenseModel()
            {
                Guid = j.Guid,
                ExpenseName = j.ExpenseName
            }).ToList();

            // Entries expire 20 seconds after insertion. A create clears the cache key, so a new
            // type shows at once; an update or delete shows up within that window at most.
            await Cache.InsertObject(CacheConstants.Expense, expenseModels, DateTimeOffset.Now.AddSeconds(20));
            return expenseModels;
        }
        public async Task<ExpenseDto> CreateExpeneAsync(ExpenseModel expenseModel)
        {
            try
            {
                // Only the name is sent; the Guid is left unset on a create.
                var model = new ExpenseDto
                {
                    ExpenseName = expenseModel.ExpenseName,
                };
                var response = await _genericRepository.PostAsync<ExpenseDto>(APISettings.BaseUrl, APISettings.Expense, model, _settingsService.UserTokkenSetting);
                // A null entry reads back as a miss, so the next list read has the new type.
                await Cache.InsertObject<List<ExpenseModel>>(CacheConstants.Expense, null);
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<ExpenseDto> UpdateExpenseAsync(ExpenseModel expenseModel)
        {
            try
            {
                // Unlike the create, the Guid is sent along with the name, and the cached list is
                // left as it is.
                var model = new ExpenseDto
                {
                    Guid=expenseModel.Guid,
                    ExpenseName = expenseModel.ExpenseName,
                };
                var response = await _genericRepository.PutAsync<ExpenseDto>(APISettings.BaseUrl, APISettings.Expense, model, _settingsService.UserTokkenSetting);
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task DeleteExpenseAsync(string expenseGuid)
        {
            try
            {
                // A null or empty guid fails before any network call with a ServiceException
                // carrying the error code str_RecordNotFound; the catch below rethrows it
                // unchanged.
                if (string.IsNullOrEmpty(expenseGuid))
                {
                    throw new ServiceException(
                           new ErrorResponse(
                               "str_RecordNotFound"));
                }
                // The guid goes in the path, so guid abc gives {Expense}/abc, where {Expense} is
                // APISettings.Expense.
                var endpoint = $"{APISettings.Expense}/{expenseGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
