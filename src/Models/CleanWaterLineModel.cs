/*
 * App-side water line cleaning record. New ones are dated now, the second constructor also sets
 * the house, and Clone copies all three values.
 */
using System;

namespace PoutryApps.Models
{
    public class CleanWaterLineModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }

        public CleanWaterLineModel()
        {
            EventDate = DateTime.Now;
        }

        public CleanWaterLineModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public CleanWaterLineModel Clone()
        {
            return (CleanWaterLineModel)MemberwiseClone();
        }
    }
}
