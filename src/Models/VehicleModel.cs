/*
 * Describes a vehicle: its name, its farm, and its type Id and name.
 */
namespace PoutryApps.Models
{
    public class VehicleModel
    {
        public string Guid { get; set; }
        public string VehicleName { get; set; }
        public string PoutryFarmGuid { get; set; }
        public int VehicleTypeId { get; set; }
        public string VehicleTypeName { get; set; }

        /// <summary>
        /// Shallow copy; the fields are strings and an int.
        /// </summary>
        public VehicleModel Clone()
        {
            return (VehicleModel)MemberwiseClone();
        }
    }
}
