/*
 * Carries one house of a farm with its name, its area and depth as doubles, and a schedule string.
 */
namespace PoutrySharedViewModels.Dto
{
    public class FarmHouseDto
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public string FarmHouseName { get; set; }
        public double Area { get; set; }
        public double Deep { get; set; }
        public string Schedule { get; set; }
    }
}
