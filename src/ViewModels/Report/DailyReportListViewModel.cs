/*
 * Lists the daily reports of the whole farm for one date and colours each row by its
 * ChickenRemovals value. The farm comes from the saved farm guid setting, and the date defaults to
 * the current UTC time. The list loads once in the background at construction and again through
 * SelectCommand for the date selected at that time. Selecting a row opens the house detail page
 * for that row's house and the current date, then clears the selection.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data.Reports;
using PoutryApps.Services.General;
using PoutryApps.Views.Reports;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Models.Reports;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class DailyReportListViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private readonly IDailyReportService _dailyReportService;
        private readonly ISettingService _settingService;

        /// <summary>
        /// Public field holding the same list that ListDailyReport returns, so the colouring loop
        /// can index either one.
        /// </summary>
        public List<DailyReportModel> listDailyReportModels;
        public DailyReportModel dailyReportModel;
        private DateTime _date;

        public DailyReportListViewModel(Page page) : base(page)
        {
            // UTC, not local time, so near midnight the default date can differ from the device's
            // calendar day.
            SelectedDate = DateTime.UtcNow;
            _dailyReportService = AppContainer.Resolve<IDailyReportService>();
            _settingService = AppContainer.Resolve<ISettingService>();


            // Not awaited: the constructor returns before the list arrives, and ListDailyReport
            // stays null until it does.
            Task.Run(async () =>
            {
                await LoadDailyReport();
            });

        }

        public DateTime SelectedDate
        {
            get => _date;
            set
            {
                _date = value;

                OnPropertyChanged();
            }
        }
        public DailyReportModel SelectedReportModel
        {
            get => dailyReportModel;
            set
            {
                dailyReportModel = value;

                // A null assignment only stores the value and notifies, which the reset below
                // relies on.
                if (value != null)
                {
                    var farmHouseModel = new DailyReportDetailFarmHousseView();
                    var viewModel = new DailyReportDetailFarmHouseViewModel(farmHouseModel, SelectedReportModel.HouseGuid, SelectedDate);
                    farmHouseModel.BindingContext = viewModel;
                    Page.Navigation.PushAsync(farmHouseModel);
                    // Re-enters this setter with null, which clears the list's selection so the
                    // same row can be tapped again. The outer OnPropertyChanged below then fires
                    // once more for the value that is already null.
                    SelectedReportModel = null;
                }

                OnPropertyChanged();
            }
        }

        public List<DailyReportModel> ListDailyReport
        {
            get => listDailyReportModels;
            set
            {
                listDailyReportModels = value;
                OnPropertyChanged();
            }
        }

        public async Task LoadDailyReport()
        {
            ListDailyReport = await _dailyReportService.GetDailyReportAsync(_settingService.FarmGuidSetting, SelectedDate);
            // Colour bands by ChickenRemovals: above 0.3 and below 0.5 is yellow; from 0.5 up to
            // below 0.6 is orange; 0.6 and above is red with white text; anything else, including
            // exactly 0.3, is white. For example, 0.45 is yellow, 0.5 is orange and 0.3 is white.
            for (int i = 0; i < ListDailyReport.Count; i++)
            {
                
                    if (ListDailyReport[i].ChickenRemovals  > 0.3 && ListDailyReport[i].ChickenRemovals  <0.5)
                    {
                        listDailyReportModels[i].SetColor = Color.Yellow;
                        listDailyReportModels[i].SetColorLable = Color.Black;
                    }
                    else if (ListDailyReport[i].ChickenRemovals >= 0.5 && ListDailyReport[i].ChickenRemovals  < 0.6)
                    {
                        listDailyReportModels[i].SetColor = Color.FromRgb(255, 153, 0);
                        listDailyReportModels[i].SetColorLable = Color.Black;
                    }
                    else if (ListDailyReport[i].ChickenRemovals >= 0.6)
                    {
                        listDailyReportModels[i].SetColor = Color.FromRgb(205, 51, 51);
                        listDailyReportModels[i].SetColorLable = Color.White;
                    }
                    else
                    {
                        listDailyReportModels[i].SetColor = Color.White;
                        listDailyReportModels[i].SetColorLable = Color.Black;
                    }
                
               

            }
        }

        /// <summary>
        /// A new Command is built on every read of the property.
        /// </summary>
        public ICommand SelectCommand => new Command(OnSelectCommand);

        /// <summary>
        /// Because this is async void, the try block is the only place its exceptions are handled.
        /// It reloads the list for the current SelectedDate with IsBusy set around the reload.
        /// </summary>
        public async void OnSelectCommand()
        {
            try
            {
                IsBusy = true;

                await LoadDailyReport();


            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
