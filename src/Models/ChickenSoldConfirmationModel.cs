/*
 * Sale summary shown for confirmation: farm, house and slaughterhouse names, date, male, female
 * and total counts, decimal total price, vehicle number and note.
 */
using System;

namespace PoutryApps.Models
{
    public class ChickenSoldConfirmationModel
    {
        public string Guid { get; set; }
        public string FarmName { get; set; }
        public string HouseName { get; set; }
        public string SlaughterhouseName { get; set; }
        public DateTime EventDate { get; set; }
        public int NoOfMale { get; set; }
        public int NoOfFemale { get; set; }
        public int TotalQuantity { get; set; }
        public decimal TotalPrice { get; set; }
        public string VehicleNumber { get; set; }
        public string Note { get; set; }
    }
}
