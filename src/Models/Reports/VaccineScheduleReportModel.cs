/*
 * Groups a house's vaccine schedule entries under its Guid, its name and TranstrationDate.
 */
using System;
using System.Collections.Generic;

namespace PoutryApps.Models.Reports
{
    public class VaccineScheduleReportModel
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public DateTime TranstrationDate { get; set; }
        public List<VaccineScheduleModel> vaccineScheduleModels { get; set; }
    }
}
