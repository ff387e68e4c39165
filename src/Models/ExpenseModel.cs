/*
 * Holds an expense entry: an identifier string and its name.
 */
namespace PoutryApps.Models
{
    public class ExpenseModel
    {
        public string Guid { get; set; }
        public string ExpenseName { get; set; }

        public ExpenseModel()
        {
        }
    }
}
