/*
 * Groups the vaccine schedule entries of one house under that house's Guid, name and a date.
 */
using System;
using System.Collections.Generic;

namespace PoutrySharedViewModels.Dto
{
    public class VaccineSchduleReportDto
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public DateTime TranstrationDate { get; set; }
        public List<VaccineScheduleDto> vaccineScheduleDto { get; set; }
    }
}
