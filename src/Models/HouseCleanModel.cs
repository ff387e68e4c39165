/*
 * Records one house-cleaning step: the date, the checklist item, the disinfectant lot and product
 * used, the dosing, the amount of water, the inspector and a note.
 */
using System;

namespace PoutryApps.Models
{
    public class HouseCleanModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public int HouseCleanChecklistId { get; set; }
        public string HouseCleanChecklistName { get; set; }
        public string DisinfectantLotGuid { get; set; }
        public string DisinfectantLotNumber { get; set; }
        public string DisinfectantName { get; set; }
        public string Dosing { get; set; }
        public string AmountOfWater { get; set; }
        public string Inspector { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// EventDate defaults to the local current date and time.
        /// </summary>
        public HouseCleanModel()
        {
            EventDate = DateTime.Now;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so EventDate is set before HouseGuid.
        /// </summary>
        public HouseCleanModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        /// <summary>
        /// Shallow copy; every field is a string, an int or a DateTime, so changing the copy leaves
        /// the original as it was.
        /// </summary>
        public HouseCleanModel Clone()
        {
            return (HouseCleanModel)MemberwiseClone();
        }
    }
}
