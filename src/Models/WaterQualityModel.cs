/*
 * Records one water-quality reading for a farm house: the date, the period, transparency, pH,
 * temperature, oxygen, nitrogen readings, weather, water exchange and a remark.
 */
using System;

namespace PoutryApps.Models
{
    public class WaterQualityModel
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string Period { get; set; }
        /// <summary>
        /// Transparance and WaterExchange are nullable, so a reading may leave them out, while pH,
        /// Temp and Oxy stay zero until they are set.
        /// </summary>
        public double? Transparance { get; set; }
        public double pH { get; set; }
        public double Temp { get; set; }
        public double Oxy { get; set; }
        /// <summary>
        /// NH4, NH3 and NO2 are stored as text, not as numbers.
        /// </summary>
        public string NH4 { get; set; }
        public string NH3 { get; set; }
        public string NO2 { get; set; }
        public string Weather { get; set; }
        public double? WaterExchange { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// EventDate defaults to the local current date and time.
        /// </summary>
        public WaterQualityModel()
        {
            EventDate = DateTime.Now;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so EventDate is also set.
        /// </summary>
        public WaterQualityModel(string farmHouseGuid) : this()
        {
            FarmHouseGuid = farmHouseGuid;
        }

        public WaterQualityModel Clone()
        {
            return (WaterQualityModel)MemberwiseClone();
        }
    }
}
