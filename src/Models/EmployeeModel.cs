/*
 * Holds an employee record tied to a house; both constructors mark the employee as still working.
 */
using System;

namespace PoutryApps.Models
{
    public class EmployeeModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public string FullName { get; set; }
        public int EmployeeGenderId { get; set; }
        public string IdentityNumber { get; set; }
        public string Address { get; set; }
		public bool IsStillWork { get; set; }

		public EmployeeModel()
        {
			IsStillWork = true;
        }

        public EmployeeModel(string houseGuid)
        {
            HouseGuid = houseGuid;
			IsStillWork = true;
        }

        public EmployeeModel Clone()
        {
            // Shallow copy; every property is a string, int or bool, so the copy shares nothing
            // mutable.
            return (EmployeeModel)MemberwiseClone();
        }
    }
}
