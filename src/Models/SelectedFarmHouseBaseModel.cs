/*
 * Pairs a house's Guid and name with an IsSelected flag.
 */
namespace PoutryApps.Models
{
    public class SelectedFarmHouseBaseModel
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public bool IsSelected { get; set; }
    }
}
