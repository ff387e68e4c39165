/*
 * Carries one expense type as a Guid string and a name.
 */
namespace PoutrySharedViewModels.Dto
{
    public class ExpenseDto
    {
        public string Guid { get; set; }
        public string ExpenseName { get; set; }
    }
}
