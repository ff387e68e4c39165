/*
 * One row of a house's chicken ledger: a date, the age in days, and the counts in, dead, removed,
 * sold and remaining.
 */
using System;

namespace PoutrySharedViewModels.Respone
{
    public class ChickenTransactionResponse
    {
        public DateTime TransactionDate { get; set; }
        public int DayOld { get; set; }
        public int TotalIn { get; set; }
        public int TotalDead { get; set; }
        public int TotalRemoval { get; set; }
        public int TotalSold { get; set; }
        public int TotalRemaining { get; set; }
    }
}
