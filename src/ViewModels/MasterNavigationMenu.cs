/*
 * Builds the navigation menu entries shown next to a user name and farm name that are read from
 * the settings service, which also supplies the user's role. The constructor loads the entries
 * once and subscribes to the language service's change event, so every language switch rebuilds
 * the whole list with newly translated labels. A rebuild replaces the collection instead of
 * editing it, and the property setter raises a change notification so that bound views pick up the
 * new instance.
 */
using Xamarin.Forms;
using PoutryApps.Views;
using PoutryApps.Views.WaterQuality;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using PoutryApps.Views.Farm;
using PoutryApps.Enumerations;
using PoutryApps.Views.Reports;
using PoutryApps.Builders;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MasterNavigationMenu : BaseViewModel
    {
        private readonly ISettingService _settingsService;
        private ObservableCollection<MasterNavigationItem> _masterNavigationItems;

        public string ImageUrl { get; set; }
        public string Username { get; set; }
        public string FarmName { get; set; }

        public ObservableCollection<MasterNavigationItem> MasterNavigationItems
        {
            get => _masterNavigationItems;
            set
            {
                _masterNavigationItems = value;
                OnPropertyChanged("MasterNavigationItems");
            }
        }

        public MasterNavigationMenu()
        {
            _settingsService = AppContainer.Resolve<ISettingService>();
            // With this subscription in place, every later language change calls LoadMenuItems
            // again on this instance.
            _languageService.LanguageChangedHandler += OnLanguageChanged;

            ImageUrl = "user.png";
            // Username and FarmName are read once and raise no change notification, so later
            // changes to the settings don't reach the menu.
            Username = _settingsService.UserNameSetting;
            FarmName = _settingsService.FarmNameSetting;

            LoadMenuItems();
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            LoadMenuItems();
        }

        /// <summary>
        /// Rebuilds the entries from scratch, looking up each text in the current language; the
        /// same five entries always come first, in this order.
        /// </summary>
        public void LoadMenuItems()
        {
            var masterNavigationItems = new List<MasterNavigationItem>
            {
                new MasterNavigationItem { Icon = "homepage24.png", Text = _languageService.GetString("str_Home"), Target = typeof(AquaHomePage), MenuItemType = MenuItemType.Normal},
                new MasterNavigationItem { Icon = "farm.png", Text = _languageService.GetString("str_Farm"), Target = typeof(FarmView), MenuItemType = MenuItemType.Normal},
                new MasterNavigationItem { Icon = "report.png", Text = _languageService.GetString("str_reports"), Target = typeof(ReportMenu), MenuItemType = MenuItemType.Normal},
                new MasterNavigationItem { Icon = "key.png", Text = _languageService.GetString("str_ChangePassword"), Target = typeof(ChangePasswordView), MenuItemType = MenuItemType.Normal},
                new MasterNavigationItem { Icon = "setting24.png", Text = _languageService.GetString("str_Setting"), Target = typeof(SettingView), MenuItemType = MenuItemType.Normal},
            };

            // Any role other than exactly "Sale" also gets the water quality entry, placed after
            // the settings entry; the comparison is case-sensitive, and a null role also gets the
            // entry.
            if (_settingsService.UserRoleSetting != "Sale")
            {
                masterNavigationItems.Add(new MasterNavigationItem { Icon = "water24.png", Text = _languageService.GetString("str_WaterQuality"), Target = typeof(WaterQualityListView), MenuItemType = MenuItemType.Normal });
            }

            masterNavigationItems.Add(new MasterNavigationItem { Icon = "hen.png", Text = _languageService.GetString("str_PoultryHome"), Target = typeof(HomePage), MenuItemType = MenuItemType.Normal });

            // Logout has the same target as the poultry home entry above it, so only
            // MenuItemType.Logout tells the two apart.
            masterNavigationItems.Add(new MasterNavigationItem { Icon = "logout.png", Text = _languageService.GetString("str_Logout"), Target = typeof(HomePage), MenuItemType = MenuItemType.Logout });

            // Assigning through the property rather than the field raises the change notification,
            // so a bound list switches to the new collection.
            MasterNavigationItems = new ObservableCollection<MasterNavigationItem>(masterNavigationItems);
        }
    }    
}
