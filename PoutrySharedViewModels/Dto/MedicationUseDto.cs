/*
 * Transfer shape for one medication use in a house. It holds the lot, a use period in whole days,
 * water amount, method id, responsible person and dosing. A CanEdit flag travels with the record.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class MedicationUseDto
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
    }
}
