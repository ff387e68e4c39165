/*
 * Holds one day's vaccine plan for a farm and house, or a list of houses: the day age, the date,
 * up to three medications, each with a status number and text, and three System.Drawing colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PoutryApps.Models.Reports
{
    public class VaccineScheduleModel
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public string HouseGuid { get; set; }
        /// <summary>
        /// Lets one schedule entry apply to several houses at once.
        /// </summary>
        public List<string> ListHouseGuid { get; set; }
        public int DayOld { get; set; }
        public DateTime DateUse { get; set; }
        public string MedicationGuid1 { get; set; }
        public string MedicationGuid2 { get; set; }
        public string MedicationGuid3 { get; set; }
        public string MedicationName1 { get; set; }
        public string MedicationName2 { get; set; }
        public string MedicationName3 { get; set; }
        /// <summary>
        /// Each numbered status goes with the medication of the same number, from one to three.
        /// </summary>
        public int IsStatus1 { get; set; }
        public int IsStatus2 { get; set; }
        public int IsStatus3 { get; set; }
        public string StatusUse1 { get; set; }
        public string StatusUse2 { get; set; }
        public string StatusUse3 { get; set; }
        /// <summary>
        /// This Color is System.Drawing.Color, not the Xamarin.Forms Color that DailyReportModel
        /// uses.
        /// </summary>
        public Color SetColor { get; set; }
        public Color SetColorLable { get; set; }
        public Color SetColorValue { get; set; }

        /// <summary>
        /// ListHouseGuid starts as an empty list rather than null, so callers can add to it
        /// straight away.
        /// </summary>
        public VaccineScheduleModel()
        {
            ListHouseGuid = new List<string>();
        }

        /// <summary>
        /// Shallow copy: the clone shares the same ListHouseGuid list, so adding a house through
        /// either object shows in both.
        /// </summary>
        public VaccineScheduleModel Clone()
        {
            return (VaccineScheduleModel)MemberwiseClone();
        }
    }
}
