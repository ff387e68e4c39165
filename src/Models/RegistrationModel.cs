/*
 * Collects a new user's registration details: the invitation code, personal and identity data,
 * contact data, job, farm name, and address codes from country down to ward.
 */
using System;

namespace PoutryApps.Models
{
    public class RegistrationModel
    {
        public string InvitationCode { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// DateOfBirth and IdentityDate are not nullable, so they stay DateTime.MinValue until they
        /// are set.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string IdentityNo { get; set; }
        public DateTime IdentityDate { get; set; }
        public string IdentityProvider { get; set; }
        public string Adress { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string CustomerNo { get; set; }
        public string JobTitle { get; set; }
        public string FarmName { get; set; }
        /// <summary>
        /// These four codes hold the address from country down to ward.
        /// </summary>
        public string CountryCode { get; set; }
        public string ProvinceCode { get; set; }
        public string DistrictCode { get; set; }
        public string WardCode { get; set; }
    }
}
