namespace PoutryApps.Settings
{
    /// <summary>
    /// Keys of the blob cache entries the data services keep.
    /// </summary>
    public static class CacheConstants
    {
        public const string Expense = "ExpenseList";
        public const string Medication = "MedicationList";
        public const string MedicationByType = "MedicationByTypeList";
        public const string SlaughterHouse = "SlaughterHouseList";
    }
}
