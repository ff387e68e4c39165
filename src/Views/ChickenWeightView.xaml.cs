using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenWeightView : ContentPage
    {
        /// <summary>
        /// Created once per page and kept for as long as the page exists.
        /// </summary>
        private ChickenWeightCreateViewModel _chickenWeightViewModel;

        public ChickenWeightView()
        {
            InitializeComponent();
            _chickenWeightViewModel = new ChickenWeightCreateViewModel(this);
            // Bindings loaded by InitializeComponent resolve against this view model, which was
            // given the page itself when constructed.
            BindingContext = _chickenWeightViewModel;
        }
    }
}
