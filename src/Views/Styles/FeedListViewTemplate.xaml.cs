/*
 * A XAML-compiled resource dictionary with one static shared instance, created when the type is
 * first initialized.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedListViewTemplate : ResourceDictionary
    {
        public static FeedListViewTemplate SharedInstance { get; } = new FeedListViewTemplate();
        public FeedListViewTemplate()
        {
            // Loads the compiled XAML resources into this dictionary; without this call the
            // dictionary stays empty.
            InitializeComponent();
        }
    }
}
