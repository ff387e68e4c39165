/*
 * Carries one vehicle of a farm, with its type as both an int id and a display name.
 */
namespace PoutrySharedViewModels.Dto
{
    public class VehicleDto
    {
        public string Guid { get; set; }
        public string PoutryFarmGuid { get; set; }
        public string VehicleName { get; set; }
        public int VehicleTypeId { get; set; }
        public string VehicleTypeName { get; set; }
    }
}
