/*
 * Holds XAML list templates whose tapped handler highlights the tapped cell dark blue and resets
 * the previously highlighted cell to white, so at most one cell stays highlighted.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarmHouseListViewTemplate : ResourceDictionary
    {
        /// <summary>
        /// The cell highlighted last; the shared instance keeps one such cell for every list that
        /// uses its templates.
        /// </summary>
        ViewCell lastCell;
        public static FarmHouseListViewTemplate SharedInstance { get; } = new FarmHouseListViewTemplate();


        public FarmHouseListViewTemplate()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var viewCell = (ViewCell)sender;
                // Tapping the same cell again skips the reset and keeps it highlighted.
                if (lastCell != null && lastCell != viewCell)
                    lastCell.View.BackgroundColor = Color.FromHex("#ffffff");
                if (viewCell.View != null)
                {
                    viewCell.View.BackgroundColor = Color.FromHex("#00436e");
                    // Only recorded when the cell has a view, so the reset above can rely on it.
                    lastCell = viewCell;
                }
            }
        }
    }
}
