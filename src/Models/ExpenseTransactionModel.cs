/*
 * Holds one expense line for a farm house: which expense it is, its name and its TotalCost as a
 * decimal.
 */
namespace PoutryApps.Models
{
    public class ExpenseTransactionModel
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public string ExpenseGuid { get; set; }
        public string ExpenseName { get; set; }
        public decimal TotalCost { get; set; }

        public ExpenseTransactionModel()
        {
        }

        /// <summary>
        /// Only FarmHouseGuid is filled here; no date or other default is set.
        /// </summary>
        public ExpenseTransactionModel(string farmHouseGuid)
        {
            FarmHouseGuid = farmHouseGuid;
        }

        /// <summary>
        /// Returns a shallow copy; every field is a string or a decimal, so the copy is
        /// independent.
        /// </summary>
        public ExpenseTransactionModel Clone()
        {
            return (ExpenseTransactionModel)MemberwiseClone();
        }
    }
}
