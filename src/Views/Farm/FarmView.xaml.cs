/*
 * Code-behind for a page that binds a farm view model, handing it the page itself, and highlights
 * the last tapped list cell while resetting the previous one to white.
 */
using PoutryApps.ViewModels.Farm;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Farm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarmView : ContentPage
    {
        /// <summary>
        /// Holds the highlighted cell so the next tap can clear it.
        /// </summary>
        Xamarin.Forms.ViewCell lastCell;
        public FarmView()
        {
            InitializeComponent();
            BindingContext = new FarmViewModel(this);
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var cell = (ViewCell)sender;
                // Skipping the reset when the same cell is tapped again keeps it highlighted.
                if (lastCell != null && lastCell != cell)
                    lastCell.View.BackgroundColor = Xamarin.Forms.Color.FromHex("#ffffff");
                if (cell.View != null)
                {
                    cell.View.BackgroundColor = Xamarin.Forms.Color.FromHex("#00436e");
                    lastCell = cell;
                }
            }
        }
    }
}
