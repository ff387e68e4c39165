using PoutryApps.Models;
using Xamarin.Forms;

namespace PoutryApps.Converters
{
    /// <summary>
    /// A house whose batch can be ended gets the highlighted BatchEnd cell.
    /// </summary>
    public class FarmListViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FarmHouseListViewTemplateNormal { get; set; }
        public DataTemplate FarmHouseListViewTemplateBatchEnd { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((FarmHouseModel)item).CanEndBatch ? FarmHouseListViewTemplateBatchEnd : FarmHouseListViewTemplateNormal;
        }
    }
}
