/*
 * Declares employee operations for one house: active employees come from a plain read or a server
 * read, inactive ones only from a server read; create returns an EmployeeDto, while edit and
 * delete return nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Active and inactive employees of one house.
    /// </summary>
    public interface IEmployeeService
    {
        Task<List<EmployeeModel>> GetActiveEmployeesAsync(string houseGuid);
        Task<List<EmployeeModel>> GetActiveEmployeesFromServerAsync(string houseGuid);
        Task<List<EmployeeModel>> GetInactiveEmployeesFromServerAsync(string houseGuid);
        Task<EmployeeDto> CreateEmployeeAsync(EmployeeModel employeeModel);
        Task EditEmployeeAsync(EmployeeModel employeeModel);
        Task DeleteEmployeeAsync(string employeeGuid);
    }
}
