/*
 * Manages a farm house's employees through the remote API, with one cached list stored in settings
 * under "EmployeeList". The active and inactive server queries both overwrite that one key, and
 * the cached read accepts it only when it holds active staff of the matching house. Create, edit
 * and delete send their request first and then drop the cache, so a failed request leaves the
 * cache in place. Each request carries the user token from settings, and the model and DTO are
 * mapped field by field.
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
    public class EmployeeService : IEmployeeService
    {
        readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public EmployeeService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        /// <summary>
        /// Serves a non-empty cached list only when it holds active employees of the house passed.
        /// Any other cache content counts as a miss and falls through to the active-employee query.
        /// </summary>
        public async Task<List<EmployeeModel>> GetActiveEmployeesAsync(string houseGuid)
        {
            try
            {
                var items = _settingService.GetItem<List<EmployeeModel>>("EmployeeList");
                // Example: the cache holds two active employees of house "A". A call for "A"
                // returns them, while a call for "B" goes to the server and replaces the cache
                // with B's list.
                if (items != null && items.Count > 0 && items.All(m => m.HouseGuid == houseGuid && m.IsStillWork))
                {
                    return items;
                }

                return await GetActiveEmployeesFromServerAsync(houseGuid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This is public so a caller can bypass the cache; an empty house guid returns an empty
        /// list without a request and without writing the cache.
        /// </summary>
        public async Task<List<EmployeeModel>> GetActiveEmployeesFromServerAsync(string houseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<EmployeeModel>();

                var url = $"{APISettings.ActiveEmployees}/{houseGuid}";
                var employeeList = await _genericRepository.GetAsync<List<EmployeeDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // IsStillWork and HouseGuid are copied from the server response, and these are the
                // two fields the cached read above tests.
                var items = employeeList.Select(m => new EmployeeModel()
                {
                    Address = m.Address,
                    EmployeeGenderId = m.EmployeeGenderId,
                    FullName = m.FullName,
                    Guid = m.Guid,
                    HouseGuid = m.HouseGuid,
                    IdentityNumber = m.IdentityNumber,
                    IsStillWork = m.IsStillWork
                }).ToList();

                // Even an empty result is stored, and GetActiveEmployeesAsync treats it as a miss
                // because of its count check.
                _settingService.AddItem("EmployeeList", items);

                return items;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<List<EmployeeModel>> GetInactiveEmployeesFromServerAsync(string houseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<EmployeeModel>();

                var url = $"{APISettings.InactiveEmployees}/{houseGuid}";
                var employeeList = await _genericRepository.GetAsync<List<EmployeeDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                var items = employeeList.Select(m => new EmployeeModel()
                {
                    Address = m.Address,
                    EmployeeGenderId = m.EmployeeGenderId,
                    FullName = m.FullName,
                    Guid = m.Guid,
                    HouseGuid = m.HouseGuid,
                    IdentityNumber = m.IdentityNumber,
                    IsStillWork = m.IsStillWork
                }).ToList();

                // This writes inactive staff under the same key as active ones, so if any entry
                // has IsStillWork false, the next GetActiveEmployeesAsync call misses and
                // refetches.
                _settingService.AddItem("EmployeeList", items);

                return items;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<EmployeeDto> CreateEmployeeAsync(EmployeeModel employeeModel)
        {
            try
            {
                // No guid is set here, and the house guid comes from the model rather than from
                // settings.
                var employee = new EmployeeDto
                {
                    Address = employeeModel.Address,
                    EmployeeGenderId = employeeModel.EmployeeGenderId,
                    FullName = employeeModel.FullName,
                    HouseGuid = employeeModel.HouseGuid,
                    IdentityNumber = employeeModel.IdentityNumber,
                    IsStillWork = employeeModel.IsStillWork
                };

                employee = await _genericRepository.PostAsync<EmployeeDto>(APISettings.BaseUrl, APISettings.Employee, employee, _settingService.UserTokkenSetting);

                // The cache is dropped only after the POST returns, so a new employee shows up on
                // the next cached read.
                _settingService.DeleteItem("EmployeeList");

                return employee;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditEmployeeAsync(EmployeeModel employeeModel)
        {
            try
            {
                var employee = new EmployeeDto
                {
                    Address = employeeModel.Address,
                    EmployeeGenderId = employeeModel.EmployeeGenderId,
                    FullName = employeeModel.FullName,
                    HouseGuid = employeeModel.HouseGuid,
                    IdentityNumber = employeeModel.IdentityNumber,
                    IsStillWork = employeeModel.IsStillWork,
                    Guid = employeeModel.Guid
                };

                // The Guid in the body names the record, because the PUT path carries no id.
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.Employee, employee, _settingService.UserTokkenSetting);

                _settingService.DeleteItem("EmployeeList");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteEmployeeAsync(string employeeGuid)
        {
            try
            {
                // A null or empty guid throws ServiceException "str_RecordNotFound" with no
                // request sent and the cache untouched.
                if (string.IsNullOrEmpty(employeeGuid))
                    throw new PoutrySharedViewModels.Exceptions.ServiceException(new PoutrySharedViewModels.Response.ErrorResponse("str_RecordNotFound"));

                var url = $"{APISettings.Employee}/{employeeGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);

                _settingService.DeleteItem("EmployeeList");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
