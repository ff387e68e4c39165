/*
 * App-side disinfectant change record matching DisinfectantChangeDto, except that the house is
 * HouseGuid rather than FarmHouseGuid. It is dated now on creation and can be cloned.
 */
using System;

namespace PoutryApps.Models
{
    public class DisinfectantChangeModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string DisinfectantLotGuid { get; set; }
        public string DisinfectantLotNumber { get; set; }
        public string DisinfectantName { get; set; }
        public bool IsAtHouseDoor { get; set; }

        public DisinfectantChangeModel()
        {
            EventDate = DateTime.Now;
        }

        /// <summary>
        /// Chains to this() so EventDate is set before HouseGuid.
        /// </summary>
        public DisinfectantChangeModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public DisinfectantChangeModel Clone()
        {
            // Every property is a string, DateTime or bool, so the copy is independent of the
            // original.
            return (DisinfectantChangeModel)MemberwiseClone();
        }
    }
}
