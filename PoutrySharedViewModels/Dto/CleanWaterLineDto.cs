/*
 * Carries a house Guid and event date for one water line cleaning.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class CleanWaterLineDto
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
    }
}
