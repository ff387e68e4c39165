/*
 * Slaughter house list contract with a plain read and a FromServer read, both parameterless and
 * returning the same model list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    public interface ISlaughterHouseService
    {
        Task<List<SlaughterHouseModel>> GetSlaughterHousesAsync();
        Task<List<SlaughterHouseModel>> GetSlaughterHousesFromServerAsync();
    }
}
