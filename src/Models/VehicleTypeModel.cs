/*
 * Pairs a numeric Id with a text Description for a vehicle type.
 */
namespace PoutryApps.Models
{
    public class VehicleTypeModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
