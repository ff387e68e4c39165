/*
 * Asynchronous vehicle contract without a scope key on the list; create returns a VehicleDto, and
 * edit and delete return only a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IVehicleService
    {
        Task<List<VehicleModel>> GetVehiclesAsync();
        Task<VehicleDto> CreateVehicleAsync(VehicleModel vehicleModel);
        Task EditVehicleAsync(VehicleModel vehicleModel);
        Task DeleteVehicleAsync(string vehicleGuid);
    }
}
