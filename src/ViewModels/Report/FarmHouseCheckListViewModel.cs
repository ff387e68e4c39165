/*
 * Exposes one farm house as a checkable row with a name, a guid and a selected state. Each
 * property reads and writes a SelectedFarmHouseBaseModel created in the constructor and raises a
 * change under its own name.
 */
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class FarmHouseCheckListViewModel : BaseViewModel
    {
        /// <summary>
        /// Readonly and created in the constructor, so the property getters never see it null.
        /// </summary>
        private readonly Models.SelectedFarmHouseBaseModel farmHouseBaseModel;

        public FarmHouseCheckListViewModel()
        {
            farmHouseBaseModel = new Models.SelectedFarmHouseBaseModel();
        }
        public string HouseGuid
        {
            get { return farmHouseBaseModel.HouseGuid; }
            set
            {
                farmHouseBaseModel.HouseGuid = value;
                OnPropertyChanged();
            }
        }
        public string HouseName
        {
            get { return farmHouseBaseModel.HouseName; }
            set
            {
                farmHouseBaseModel.HouseName = value;
                OnPropertyChanged();

            }
        }
        public bool IsSelected
        {
            get { return farmHouseBaseModel.IsSelected; }
            set
            {
                farmHouseBaseModel.IsSelected = value;
                OnPropertyChanged();
            }
        }

    }
}
