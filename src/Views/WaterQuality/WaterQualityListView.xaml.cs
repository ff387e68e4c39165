/*
 * Shows a water quality list page and asks its view model for more data when scrolling reaches the
 * end. The constructor hands the page itself to the view model, and the item-appearing handler
 * calls LoadListData only when the last item appears and no load is busy.
 */
using PoutryApps.ViewModels.WaterQuality;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.WaterQuality {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterQualityListView : ContentPage {
        public WaterQualityListView() {
            InitializeComponent();

            BindingContext = new WaterQualityListViewModel(this);
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs args) {

            var vm = BindingContext as WaterQualityListViewModel;

            if (vm.WaterQualities == null) return;

            if (vm.IsBusy || vm.WaterQualities.Count == 0) return;

            // With a single item, the first is also the last, so this return keeps a one-item list
            // from loading more.
            if (args.Item == vm.WaterQualities[0]) return;

            if (vm.WaterQualities != null && args.Item == vm.WaterQualities[vm.WaterQualities.Count - 1]) {
                await vm.LoadListData();
            }

        }

        private void OnItemDisappearing(object sender, System.EventArgs args) {
            var vm = BindingContext as WaterQualityListViewModel;

            if (vm != null && vm.WaterQualities.Count == 0) {
                vm.WaterQualities.Clear();
            }
        }
    }
}
