/*
 * App-side weighing record with the same properties as ChickenWeightDto. It is dated to now on
 * creation, can be bound to a house, and can be cloned.
 */
using System;

namespace PoutryApps.Models
{
    public class ChickenWeightModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string BreedingGuid { get; set; }
        public string BreedingName { get; set; }
        public double FirstAvgWeight { get; set; }
        public double SecondAvgWeight { get; set; }
        public double ThirdAvgWeight { get; set; }
        public double FourthAvgWeight { get; set; }
        /// <summary>
        /// Stored as set, since nothing here averages the four readings.
        /// </summary>
        public double AvgWeight { get; set; }
        public double HarvestingSize { get; set; }
        public string Note { get; set; }

        public ChickenWeightModel()
        {
            EventDate = DateTime.Now;
        }

        public ChickenWeightModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public ChickenWeightModel Clone()
        {
            // Every property is a string or a value type, so the shallow copy is independent of
            // the original.
            return (ChickenWeightModel)MemberwiseClone();
        }
    }
}
