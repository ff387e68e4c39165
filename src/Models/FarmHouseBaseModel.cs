/*
 * Holds a house's Guid, name, Area and Deep, without any batch figures.
 */
namespace PoutryApps.Models
{
    public class FarmHouseBaseModel
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public double Area { get; set; }
        public double Deep { get; set; }
    }
}
