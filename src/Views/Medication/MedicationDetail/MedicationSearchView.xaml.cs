/*
 * Popup page that binds a medication search view model and highlights the tapped list cell dark
 * gray, resetting the previous one to white.
 */
using System;
using PoutryApps.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Medication.MedicationDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationSearchView : PopupPage
    {
        /// <summary>
        /// Only highlighted cell; null until a tapped cell with a View exists.
        /// </summary>
        private Xamarin.Forms.ViewCell lastCell;

        public MedicationSearchView(int? medicationTypeId = null)
        {
            InitializeComponent();

            // The view model receives this page and the optional type id, which stays null when
            // none is passed.
            BindingContext = new MedicationListSearchViewModel(this, medicationTypeId);
        }
        
        void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // get reference for new cell
                var tmpCell = (Xamarin.Forms.ViewCell)sender;

                // check to see if it's the first time
                if (lastCell != null && lastCell != tmpCell)
                    lastCell.View.BackgroundColor = Xamarin.Forms.Color.FromHex("#ffffff");

                // update background color to selected color
                if (tmpCell.View != null)
                {
                    tmpCell.View.BackgroundColor = Xamarin.Forms.Color.DarkGray;
                    // Tracking happens only here, so cells without a View never become lastCell.
                    lastCell = tmpCell;
                }
            }
        }
    }
}
