/*
 * One vaccine schedule entry for a farm. It applies to a list of house Guids at a given age in
 * days and date. It holds up to three medications, each given by a Guid, a name and an int status.
 */
using System;
using System.Collections.Generic;

namespace PoutrySharedViewModels.Dto
{
    public class VaccineScheduleDto
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public List<string> ListHouseGuid { get; set; }
        public int DayOld { get; set; }
        public DateTime DateUse { get; set; }
        public string MedicationGuid1 { get; set; }
        public string MedicationGuid2 { get; set; }
        public string MedicationGuid3 { get; set; }
        public string MedicationName1 { get; set; }
        public string MedicationName2 { get; set; }
        public string MedicationName3 { get; set; }
        public int IsStatus1 { get; set; }
        public int IsStatus2 { get; set; }
        public int IsStatus3 { get; set; }
    }
}
