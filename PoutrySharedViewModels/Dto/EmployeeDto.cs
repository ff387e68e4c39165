/*
 * Carries one employee tied to a house, with gender as an int id, identity number, address and an
 * IsStillWork flag.
 */
namespace PoutrySharedViewModels.Dto
{
    public class EmployeeDto
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public string FullName { get; set; }
        public int EmployeeGenderId { get; set; }
        public string IdentityNumber { get; set; }
        public string Address { get; set; }
        public bool IsStillWork { get; set; }
    }
}
