/*
 * Asynchronous location lookups returning GlobalLocationModel lists from countries down to wards,
 * each call taking the codes that select its parent level.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    public interface IGlobalLocationService
    {
        Task<List<GlobalLocationModel>> GetCountries();
        Task<List<GlobalLocationModel>> GetProvince(string countryCode);
        Task<List<GlobalLocationModel>> GetDistrict(string countryCode, string provinceCode);
        /// <summary>
        /// Takes the country and district codes only; no province code is passed at this level.
        /// </summary>
        Task<List<GlobalLocationModel>> GetWards(string countryCode, string districtCode);
    }
}
