/*
 * Shows the vaccination schedule of one farm house and turns each row's numeric statuses into
 * colors and localized labels. The house starts as the cached farm house. Construction loads the
 * farm houses and then the report in the background, and every house-selected event reloads the
 * report without waiting. Each row has up to three medication slots: slot 1 is always styled, and
 * slots 2 and 3 only when their medication name is set. The slots share one set of row colors, so
 * the last styled slot decides them, while each slot keeps its own status text.
 */
using PoutryApps.Builders;
using PoutryApps.Models.Reports;
using PoutryApps.Services.Data.Reports;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class VaccineScheduleReportViewModel : PoutryAppViewModel
    {
        private readonly IVaccineScheduleReportService _vaccineScheduleReportService;
        /// <summary>
        /// Resolved from the container at construction; the report load's catch reports through it.
        /// </summary>
        private readonly IExceptionHandlerService exceptionHandlerService;
        public VaccineScheduleReportModel _vaccineScheduleReportModels;
        public List<VaccineScheduleModel> _vaccineScheduleModels;
        /// <summary>
        /// Seeded from the cached farm house so the first load has a house before any selection.
        /// </summary>
        public string _houseGuid;
        public VaccineScheduleReportViewModel(Page page) : base(page)
        {
            _vaccineScheduleReportService = AppContainer.Resolve<IVaccineScheduleReportService>();
            exceptionHandlerService = AppContainer.Resolve<IExceptionHandlerService>();
            _houseGuid = _farmHouseService.CachedFarmHouseGuid;

            // The report load waits for the farm-house load; neither is awaited by the
            // constructor, so the properties are empty until both finish.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await GetVaccineScheduleReportAsync();
            });
            // The report reloads whenever a house is selected; the handler doesn't wait for it.
            OnFarmHouseSelectedHandler += OnFarmHouseSelected;
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            // The awaiter is taken and dropped, so the task just runs on; its exceptions are
            // caught inside GetVaccineScheduleReportAsync, not here.
            GetVaccineScheduleReportAsync().ConfigureAwait(false).GetAwaiter();
        }
        public VaccineScheduleReportModel VaccineScheduleReportModels
        {
            set
            {
                _vaccineScheduleReportModels = value;
                OnPropertyChanged(nameof(VaccineScheduleReportModels));
            }
            get
            {
                return _vaccineScheduleReportModels;
            }
        }

        public List<VaccineScheduleModel> VaccineScheduleModels
        {
            set
            {
                _vaccineScheduleModels = value;
                OnPropertyChanged(nameof(VaccineScheduleModels));
            }
            get
            {
                return _vaccineScheduleModels;
            }
        }

        /// <summary>
        /// Setting the house only stores it and notifies; the reload comes from the house-selected
        /// event, not from this setter.
        /// </summary>
        public override string HouseGuid
        {
            set
            {
                _houseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
            get
            {
                return _houseGuid;
            }
        }
        public async Task GetVaccineScheduleReportAsync()
        {


            try
            {
                // Set before the empty check so the finally block clears it on the early return as
                // well.
                IsBusy = true;

                if (string.IsNullOrEmpty(HouseGuid))
                {
                    // With no house the report becomes an empty model and the method returns;
                    // VaccineScheduleModels keeps whatever list it held.
                    VaccineScheduleReportModels = new VaccineScheduleReportModel();
                    return;
                }
                VaccineScheduleReportModels = await _vaccineScheduleReportService.GetVaccineScheduleReport(HouseGuid);
                // The rows are published before the loop styles them, so the loop changes the very
                // objects already handed out through this property.
                VaccineScheduleModels = VaccineScheduleReportModels.vaccineScheduleModels;
                for (int i = 0; i < VaccineScheduleModels.Count; i++)
                {
                    // Status 1 maps to Done, 2 to Delay, and 3 or any other value to Future; 2
                    // uses a red background with white text, 3 yellow, others white.
                    if (VaccineScheduleModels[i].IsStatus1 == 1)
                    {
                        // Xamarin.Forms colors are converted by explicit cast because the model's
                        // color properties are System.Drawing.Color.
                        VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.FromRgb(152, 251, 152);
                        VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                        VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                        VaccineScheduleModels[i].StatusUse1 = _languageService.GetString("str_Done");
                    }
                    else if (VaccineScheduleModels[i].IsStatus1 == 2)
                    {
                        VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.FromRgb(205, 51, 51);
                        VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.White;
                        VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.White;
                        VaccineScheduleModels[i].StatusUse1 = _languageService.GetString("str_Delay");
                    }
                    else if (VaccineScheduleModels[i].IsStatus1 == 3)
                    {
                        VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.Yellow;
                        VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                        VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;

                        VaccineScheduleModels[i].StatusUse1 = _languageService.GetString("str_Future");
                    }
                    else
                    {
                        // Unknown status values fall back to Future on white, so no row leaves
                        // this branch unstyled.
                        VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.White;
                        VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                        VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                        VaccineScheduleModels[i].StatusUse1 = _languageService.GetString("str_Future");
                    }
                    // Slot 2 restyles the whole row: e.g. IsStatus1 = 2 then IsStatus2 = 1 ends
                    // with a green background and black value text, while StatusUse1 still says
                    // Delay.
                    if (VaccineScheduleModels[i].MedicationName2 != null)
                    {
                        if (VaccineScheduleModels[i].IsStatus2 == 1)
                        {
                            // Done here is Color.Green, not the lighter RGB green that slot 1
                            // uses.
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.Green;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].StatusUse2 = _languageService.GetString("str_Done");
                        }
                        else if (VaccineScheduleModels[i].IsStatus2 == 2)
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.FromRgb(205, 51, 51);
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].StatusUse2 = _languageService.GetString("str_Delay");
                        }
                        else if (VaccineScheduleModels[i].IsStatus2 == 3)
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.Yellow;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].StatusUse2 = _languageService.GetString("str_Future");
                        }
                        else
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].StatusUse2 = _languageService.GetString("str_Future");
                        }
                    }
                    else
                    {
                        // A single space fills the label of an unused slot; the row colors stay as
                        // slot 1 left them.
                        VaccineScheduleModels[i].StatusUse2 = " ";
                    }

                    // Slot 3 runs last, so when its name is set its status decides the row colors
                    // over slots 1 and 2.
                    if (VaccineScheduleModels[i].MedicationName3 != null)
                    {
                        if (VaccineScheduleModels[i].IsStatus3 == 1)
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.Green;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].StatusUse3 = _languageService.GetString("str_Done");
                        }
                        else if (VaccineScheduleModels[i].IsStatus3 == 2)
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.FromRgb(205, 51, 51);
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].StatusUse3 = _languageService.GetString("str_Delay");
                        }
                        else if (VaccineScheduleModels[i].IsStatus3 == 3)
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.Yellow;
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].StatusUse3 = _languageService.GetString("str_Future");
                        }
                        else
                        {
                            VaccineScheduleModels[i].SetColor = (System.Drawing.Color)Color.White;
                            VaccineScheduleModels[i].SetColorLable = (System.Drawing.Color)Color.FromRgb(138, 173, 12);
                            VaccineScheduleModels[i].SetColorValue = (System.Drawing.Color)Color.Black;
                            VaccineScheduleModels[i].StatusUse3 = _languageService.GetString("str_Future");
                        }
                    }
                    else
                    {
                        // Same placeholder as slot 2; nothing else changes for a row without a
                        // third medication.
                        VaccineScheduleModels[i].StatusUse3 = " ";
                    }




                }



            }
            catch (Exception ex)
            {
                // Any failure, from the service call or the styling loop, lands here; rows styled
                // before the failure keep their changes.
                await exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }



    }
}
