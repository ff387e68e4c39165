/*
 * Records one medication use in a house: the date, the lot and medication, UsingPeriod_Days, the
 * amount of water, the method Id, the responsible person and dosing, plus a CanEdit flag.
 */
using System;

namespace PoutryApps.Models
{
    public class MedicationUseModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string MedicationLotGuid { get; set; }
        public string MedicationLotNumber { get; set; }
        public string MedicationName { get; set; }
        public int UsingPeriod_Days { get; set; }
        public string AmountOfWater { get; set; }
        public int MedicationUseMethodId { get; set; }
        public string ResponsiblePerson { get; set; }
        public string Dosing { get; set; }
        public bool CanEdit { get; set; }

        /// <summary>
        /// EventDate defaults to the local current date and time.
        /// </summary>
        public MedicationUseModel()
        {
            EventDate = DateTime.Now;
            // A record made on this device stays editable until the server says otherwise.
            CanEdit = true;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so a record built for a house also starts with
        /// CanEdit true and today's EventDate.
        /// </summary>
        public MedicationUseModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        /// <summary>
        /// Shallow copy; CanEdit and every other field are copied by value or as string references.
        /// </summary>
        public MedicationUseModel Clone()
        {
            return (MedicationUseModel)MemberwiseClone();
        }
    }
}
