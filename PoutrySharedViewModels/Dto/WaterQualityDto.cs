/*
 * Transfer shape for one water quality reading in a farm house. pH, temperature and oxygen are
 * required doubles, and transparency and water exchange are nullable. NH4, NH3 and NO2 are kept as
 * strings.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class WaterQualityDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string Period { get; set; }
        public double? Transparance { get; set; }
        public double pH { get; set; }
        public double Temp { get; set; }
        public double Oxy { get; set; }
        public string NH4 { get; set; }
        public string NH3 { get; set; }
        public string NO2 { get; set; }
        public string Weather { get; set; }
        public double? WaterExchange { get; set; }
        public string Remark { get; set; }
    }
}
