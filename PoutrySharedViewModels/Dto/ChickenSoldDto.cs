/*
 * Transfer shape for one sale of chickens from a house. It holds male, female and total counts,
 * three weight and price pairs, the revenue, an optional confirmation status and two image lists.
 */
using System;
using System.Collections.Generic;

namespace PoutrySharedViewModels.Dto
{
    public class ChickenSoldDto
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime TransactionDate { get; set; }
        public int NoOfMale { get; set; }
        public int NoOfFemale { get; set; }
        /// <summary>
        /// TotalQuantity is its own property, and nothing here ties it to NoOfMale plus NoOfFemale.
        /// </summary>
        public int TotalQuantity { get; set; }
        public string SlaughterHouseGuid { get; set; }
        public string VehicleNumber { get; set; }
        public string Note { get; set; }
        public string BreedingGuid { get; set; }
        public string BreedingName { get; set; }
        public double HarvestingSize { get; set; }
        public double TotalWeightOfType1 { get; set; }
        public double TotalWeightOfType2 { get; set; }
        public double TotalWeightOfType3 { get; set; }
        public decimal PriceOfType1 { get; set; }
        public decimal PriceOfType2 { get; set; }
        public decimal PriceOfType3 { get; set; }
        public decimal TotalRevenue { get; set; }
        public double TotalWeightPerArea { get; set; }
        /// <summary>
        /// Nullable, so a sale may carry no confirmation status at all.
        /// </summary>
        public int? ConfirmationStatusId { get; set; }
        public List<string> OrderImages { get; set; }
        /// <summary>
        /// Unlike the plain strings in OrderImages, each entry here is a FileDto with a name and
        /// string content.
        /// </summary>
        public List<FileDto> NewImages { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
