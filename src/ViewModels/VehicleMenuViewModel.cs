/*
 * Opens the vehicle list screen from a menu command, with IsEnabled set to false while the
 * navigation is awaited.
 */
using PoutryApps.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class VehicleMenuViewModel : BaseViewModel
    {
        public ICommand VehicleListCommand => new Command(OnVehicleListClicked);

        public VehicleMenuViewModel(Page page) : base(page)
        {
        }

        async void OnVehicleListClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new VehicleListView());

            IsEnabled = true;
        }
    }
}
