/*
 * Code-behind for a popup page that builds its compiled XAML layout, then binds it to a new view
 * model.
 */
using Rg.Plugins.Popup.Pages;
using PoutryApps.ViewModels.FeedSupplier;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.FeedSupplier
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedSupplierCreateView: PopupPage
    {

        #region Constructor
        public FeedSupplierCreateView()
		{
            InitializeComponent();
            // The view model gets a reference to this page, and binding is set once
            // InitializeComponent has created the XAML elements.
            BindingContext = new FeedSupplierCreateViewModel(this);


        }
        #endregion

    }
}
