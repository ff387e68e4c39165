/*
 * App-side intake record with the same properties as ChickenInDto. Its constructors date a new
 * record to now and can bind it to a house, and Clone makes a shallow copy.
 */
using System;

namespace PoutryApps.Models
{
    public class ChickenInModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public DateTime TransactionDate { get; set; }
        public int NoChickenIn { get; set; }
        public string Note { get; set; }
        public string CertNumber { get; set; }
        public string Supplier { get; set; }
        public string BreedingGuid { get; set; }
        public string BreedingName { get; set; }
        public int BreedingId { get; set; }
        public string BreedingSupplierGuid { get; set; }
        public int BreedingSupplierId { get; set; }
        public decimal TotalPriceOfFingerling { get; set; }
        public double Density { get; set; }
        public double WeightOfFingerling { get; set; }
        public double Biomas { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public ChickenInModel()
        {
            // DateTime.Now is local device time, so a new intake defaults to the moment it is
            // created.
            TransactionDate = DateTime.Now;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the date default still applies.
        /// </summary>
        public ChickenInModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public ChickenInModel Clone()
        {
            // Every property is a string or a value type, so edits to the copy do not reach the
            // original.
            return (ChickenInModel)MemberwiseClone();
        }
    }
}
