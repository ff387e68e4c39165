/*
 * Header for one disinfection on entering a house, whose details are only a list of int values.
 */
using System;
using System.Collections.Generic;

namespace PoutrySharedViewModels.Dto
{
    public class EnterHouseDisinfectionHeaderDto
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public List<int> EnterHouseDisinfectionDetails { get; set; }
    }
}
