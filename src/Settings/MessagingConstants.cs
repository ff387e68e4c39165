/*
 * Holds string constants grouped by record type, and each value matches its identifier; most
 * groups give Added, Edited and Deleted names, while a few add Filtered, photo or confirmation
 * entries. Being const, each value is compiled into every assembly that references it, so editing
 * a value needs those assemblies rebuilt. Any comparison on these strings cannot tell two
 * constants apart if they share a value, so new entries need distinct text.
 */
namespace PoutryApps.Settings
{
    public static class MessagingConstants
    {
        //FarmHouse
        public const string FarmHouseAdded = "FarmHouseAdded";
        /// <summary>
        /// The farm-house group declares only Added and Edited.
        /// </summary>
        public const string FarmHouseEdited = "FarmHouseEdited";

        //Lot & Stage
        public const string ChickenLotClosed = "ChickenLotClosed";

        //Chicken In
        public const string ChickenInAdded = "ChickenInAdded";
        /// <summary>
        /// The chicken-in, removal, sold and weight groups each follow the Added/Edited/Deleted
        /// triple, with every value equal to its identifier.
        /// </summary>
        public const string ChickenInEdited = "ChickenInEdited";
        public const string ChickenInDeleted = "ChickenInDeleted";

        //Chicken Removal
        public const string ChickenRemovalAdded = "ChickenRemovalAdded";
        public const string ChickenRemovalEdited = "ChickenRemovalEdited";
        public const string ChickenRemovalDeleted = "ChickenRemovalDeleted";

        //Chicken Sold
        public const string ChickenSoldAdded = "ChickenSoldAdded";
        public const string ChickenSoldEdited = "ChickenSoldEdited";
        public const string ChickenSoldDeleted = "ChickenSoldDeleted";

        //Chicken Weight
        public const string ChickenWeightAdded = "ChickenWeightAdded";
        public const string ChickenWeightEdited = "ChickenWeightEdited";
        public const string ChickenWeightDeleted = "ChickenWeightDeleted";

        //FeedIn
        public const string FeedInAdded = "FeedInAdded";
        public const string FeedInEdited = "FeedInEdited";
        public const string FeedInDeleted = "FeedInDeleted";

        //Feed
        public const string FeedAdded = "FeedAdded";
        public const string FeedEdited = "FeedEdited";
        public const string FeedDeleted = "FeedDeleted";

        //FeedOut
        public const string FeedOutAdded = "FeedOutAdded";
        public const string FeedOutEdited = "FeedOutEdited";
        public const string FeedOutDeleted = "FeedOutDeleted";
        /// <summary>
        /// FeedFiltered sits with the feed-out triple but does not follow the Added/Edited/Deleted
        /// pattern.
        /// </summary>
        public const string FeedFiltered = "FeedFiltered";

        //FeedSupplier
        public const string FeedSupplierAdded = "FeedSupplierAdded";

        //Medication
        public const string MedicationAdded = "MedicationAdded";
        public const string MedicationEdited = "MedicationEdited";
        public const string MedicationDeleted = "MedicationDeleted";

        /// <summary>
        /// MedicationFiltered is the second filter constant, alongside FeedFiltered in the feed-out
        /// group.
        /// </summary>
        public const string MedicationFiltered = "MedicationFiltered";

        //MedicationLot
        public const string MedicationLotAdded = "MedicationLotAdded";
        public const string MedicationLotEdited = "MedicationLotEdited";
        public const string MedicationLotDeleted = "MedicationLotDeleted";

        //MedicationUse
        public const string MedicationUseAdded = "MedicationUseAdded";
        public const string MedicationUseEdited = "MedicationUseEdited";
        public const string MedicationUseDeleted = "MedicationUseDeleted";

        //Disinfectant
        public const string DisinfectantAdded = "DisinfectantAdded";
        /// <summary>
        /// The four disinfectant groups, for item, lot, use and change, repeat the same triple,
        /// each prefixed with its own group name.
        /// </summary>
        public const string DisinfectantEdited = "DisinfectantEdited";
        public const string DisinfectantDeleted = "DisinfectantDeleted";

        //Disinfectant Lot
        public const string DisinfectantLotAdded = "DisinfectantLotAdded";
        public const string DisinfectantLotEdited = "DisinfectantLotEdited";
        public const string DisinfectantLotDeleted = "DisinfectantLotDeleted";

        //Disinfectant Use
        public const string DisinfectantUseAdded = "DisinfectantUseAdded";
        public const string DisinfectantUseEdited = "DisinfectantUseEdited";
        public const string DisinfectantUseDeleted = "DisinfectantUseDeleted";

        //Disinfectant Change
        public const string DisinfectantChangeAdded = "DisinfectantChangeAdded";
        public const string DisinfectantChangeEdited = "DisinfectantChangeEdited";
        public const string DisinfectantChangeDeleted = "DisinfectantChangeDeleted";

        //Enter House Disinfection
        public const string EnterHouseDisinfectionAdded = "EnterHouseDisinfectionAdded";
        /// <summary>
        /// Enter-house disinfection uses its own prefix, separate from the disinfectant groups, so
        /// its strings do not overlap theirs.
        /// </summary>
        public const string EnterHouseDisinfectionEdited = "EnterHouseDisinfectionEdited";
        public const string EnterHouseDisinfectionDeleted = "EnterHouseDisinfectionDeleted";

        //Employee
        public const string EmployeeAdded = "EmployeeAdded";
        public const string EmployeeEdited = "EmployeeEdited";
        public const string EmployeeDeleted = "EmployeeDeleted";
        
        //Vehicle
        public const string VehicleAdded = "VehicleAdded";
        public const string VehicleEdited = "VehicleEdited";
        public const string VehicleDeleted = "VehicleDeleted";

        //House Clean
        public const string HouseCleanAdded = "HouseCleanAdded";
        public const string HouseCleanEdited = "HouseCleanEdited";
        public const string HouseCleanDeleted = "HouseCleanDeleted";

        //Clean Water Line
        public const string CleanWaterLineAdded = "CleanWaterLineAdded";
        public const string CleanWaterLineEdited = "CleanWaterLineEdited";
        public const string CleanWaterLineDeleted = "CleanWaterLineDeleted";

        /// <summary>
        /// PhotoCaptured and PhotoRemoved are listed under the clean water line header but carry no
        /// prefix tying them to it.
        /// </summary>
        public const string PhotoCaptured = "PhotoCaptured";
        public const string PhotoRemoved = "PhotoRemoved";

        //Vaccine Schedule
        public const string VaccineScheduleAdded = "VaccineScheduleAdded";
        public const string VaccineScheduleEdited = "VaccineScheduleEdited";
        public const string VaccineScheduleDeleted = "VaccineScheduleDeleted";

        // Chicken Sold Activate Confirm
        public const string ChickenSoldConfirmationActivate = "ChickenSoldConfirmationActivate";

        // Expense
        public const string ExpenseAdded = "ExpenseAdded";

        /// <summary>
        /// ExpenseAdded has no Edited or Deleted partner, while these transaction entries form a
        /// full triple with their own ExpenseTransaction prefix.
        /// </summary>
        public const string ExpenseTransactionAdded = "ExpenseTransactionAdded";
        public const string ExpenseTransactionEdited = "ExpenseTransactionEdited";
        public const string ExpenseTransactionDeleted = "ExpenseTransactionDeleted";

        // Feed Back
        public const string FeedBackAdded = "FeedBackAdded";
        /// <summary>
        /// The Feed Back group uses the FeedBack prefix, distinct from Feed, so FeedBackAdded and
        /// FeedAdded differ as strings.
        /// </summary>
        public const string FeedBackEdited = "FeedBackEdited";
        public const string FeedBackDeleted = "FeedBackDeleted";

        // Breeding Purchase 
        public const string BreedingAdded = "BreedingAdded";
        /// <summary>
        /// The breeding-purchase group declares only Added constants, one for breeding and one for
        /// its supplier.
        /// </summary>
        public const string BreedingSupplierAdded = "BreedingSupplierAdded";

        //Water Quality
        public const string WaterQualityAdded = "WaterQualityAdded";
        /// <summary>
        /// The water quality triple follows the usual pattern of each value equal to its
        /// identifier.
        /// </summary>
        public const string WaterQualityEdited = "WaterQualityEdited";
        public const string WaterQualityDeleted = "WaterQualityDeleted";

        //FeedPriceStandard
        public const string FeedPriceStandardAdded = "FeedPriceStandardAdded";
        /// <summary>
        /// FeedPriceStandard is the last group; a new group would follow the same prefix-plus-verb
        /// form with distinct values.
        /// </summary>
        public const string FeedPriceStandardEdited = "FeedPriceStandardEdited";
        public const string FeedPriceStandardDeleted = "FeedPriceStandardDeleted";
    }
}
