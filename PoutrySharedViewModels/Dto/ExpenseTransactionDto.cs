/*
 * Links a farm house to an expense by Guid and name, with a decimal total cost.
 */
namespace PoutrySharedViewModels.Dto
{
    public class ExpenseTransactionDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public string ExpenseGuid { get; set; }
        public string ExpenseName { get; set; }
        public decimal TotalCost { get; set; }
    }
}
