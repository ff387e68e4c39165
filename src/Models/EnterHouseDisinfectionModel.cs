/*
 * Records a disinfection event for one house on a date, with its details held as a list of
 * integers.
 */
using System;
using System.Collections.Generic;

namespace PoutryApps.Models
{
    public class EnterHouseDisinfectionModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public List<int> EnterHouseDisinfectionDetails { get; set; }

        public EnterHouseDisinfectionModel()
        {
            EnterHouseDisinfectionDetails = new List<int>();
            EventDate = DateTime.Now;
        }

        public EnterHouseDisinfectionModel(string houseGuid)
        {
            // EventDate is left at DateTime.MinValue here, unlike the parameterless constructor.
            HouseGuid = houseGuid;
            EnterHouseDisinfectionDetails = new List<int>();
        }

        public EnterHouseDisinfectionModel Clone()
        {
            // Shallow copy: clone and original share one details list.
            return (EnterHouseDisinfectionModel)MemberwiseClone();
        }
    }
}
