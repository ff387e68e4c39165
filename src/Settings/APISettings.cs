/*
 * Holds the server's base address and the endpoint names that the data services join to it.
 * BaseUrl can be set at run time, and the services read it on every call, so later requests follow
 * a change. The constants are used as relative paths, either alone or followed by a Guid or an
 * action segment, as in Vehicle/abc or User/ChangePassword.
 */
namespace PoutryApps.Settings
{
    /// <summary>
    /// Server base address and endpoint names; each endpoint is a path segment after BaseUrl.
    /// </summary>
    public static class APISettings
    {
        /// <summary>
        /// Kept with a trailing slash, while the endpoint names carry none at the start.
        /// </summary>
        public static string BaseUrl { get; set; } = "http://localhost:5080/";

        /// <summary>
        /// Each value equals its constant's name and is sent exactly as written, so changing a
        /// value changes the route called.
        /// </summary>
        public const string ActiveEmployees = "ActiveEmployees";
        public const string AquaConnectReport = "AquaConnectReport";
        public const string Authentication = "Authentication";
        public const string AverageDailyGrowth_FCRReport = "AverageDailyGrowth_FCRReport";
        public const string Breeding = "Breeding";
        public const string BreedingSupplier = "BreedingSupplier";
        public const string ChickenIn = "ChickenIn";
        public const string ChickenInByFarm = "ChickenInByFarm";
        public const string ChickenLot = "ChickenLot";
        public const string ChickenRemoval = "ChickenRemoval";
        public const string ChickenSold = "ChickenSold";
        public const string ChickenSoldConfirmationList = "ChickenSoldConfirmationList";
        public const string ChickenTransaction = "ChickenTransaction";
        public const string ChickenWeight = "ChickenWeight";
        public const string CleanWaterLine = "CleanWaterLine";
        public const string ConfirmChickenSold = "ConfirmChickenSold";
        public const string CreateFarmHouse = "CreateFarmHouse";
        public const string DailyReport = "DailyReport";
        public const string DailyReportDetail = "DailyReportDetail";
        public const string Disinfectant = "Disinfectant";
        public const string DisinfectantChange = "DisinfectantChange";
        public const string DisinfectantLot = "DisinfectantLot";
        public const string DisinfectantUse = "DisinfectantUse";
        public const string DisinfectantUseByDisinfectionTagert = "DisinfectantUseByDisinfectionTagert";
        public const string Employee = "Employee";
        public const string EnterHouseDisinfection = "EnterHouseDisinfection";
        public const string Expense = "Expense";
        public const string ExpenseTransaction = "ExpenseTransaction";
        public const string FeedBack = "FeedBack";
        public const string FeedIn = "FeedIn";
        public const string FeedInventory = "FeedInventory";
        public const string FeedList = "FeedList";
        public const string FeedOut = "FeedOut";
        public const string FeedPriceStandard = "FeedPriceStandard";
        public const string FeedReport = "FeedReport";
        public const string FeedSupplier = "FeedSupplier";
        public const string GetFarmHouseBase = "GetFarmHouseBase";
        public const string GetFarmHousesList = "GetFarmHousesList";
        public const string GlobalLocation = "GlobalLocation";
        public const string HouseClean = "HouseClean";
        public const string InactiveEmployees = "InactiveEmployees";
        public const string MasterData = "MasterData";
        public const string Medication = "Medication";
        public const string MedicationByType = "MedicationByType";
        public const string MedicationLot = "MedicationLot";
        public const string MedicationUse = "MedicationUse";
        public const string PoultryFarm_User = "PoultryFarm_User";
        public const string Registration = "Registration";
        public const string RejectChickenSold = "RejectChickenSold";
        /// <summary>
        /// Read whole and cached for 20 seconds by SlaughterHouseService.
        /// </summary>
        public const string SlaughterHouse = "SlaughterHouse";
        /// <summary>
        /// Used as the prefix for User/ChangePassword.
        /// </summary>
        public const string User = "User";
        public const string VaccineSchedule = "VaccineSchedule";
        public const string VaccineScheduleByGuid = "VaccineScheduleByGuid";
        public const string VaccineScheduleListByFarmGuid = "VaccineScheduleListByFarmGuid";
        public const string VaccineScheduleReport = "VaccineScheduleReport";
        /// <summary>
        /// Used alone for create and edit, and with a farm or vehicle Guid appended for reads and
        /// deletes.
        /// </summary>
        public const string Vehicle = "Vehicle";
        public const string WaterQuality = "WaterQuality";
    }
}
