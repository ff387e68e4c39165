using PoutrySharedViewModels.Languages;
using PoutrySharedViewModels.ViewModels.Chicken;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldDetailView : ContentPage
    {
        /// <summary>
        /// Page for one harvest sale; every field and button binds to its BindingContext's
        /// properties.
        /// </summary>
        public ChickenSoldDetailView()
        {
            
        }
    }
}
