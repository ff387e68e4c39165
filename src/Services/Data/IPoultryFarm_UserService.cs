/*
 * Single asynchronous lookup returning the PoultryFarm_UserModel list for one user GUID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    public interface IPoultryFarm_UserService
    {
        Task<List<PoultryFarm_UserModel>> GetFarmsByUserGuid(string userGuid);
    }
}
