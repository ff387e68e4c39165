using PoutryApps.Models;
using Xamarin.Forms;

namespace PoutryApps.Converters
{
    /// <summary>
    /// Feeds from the company catalogue (IsCDN) get the Evbenex cell.
    /// </summary>
    public class FeedListViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FeedListViewTemplateNormal { get; set; }
        public DataTemplate FeedListViewTemplateEvbenex { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((FeedModel)item).IsCDN ? FeedListViewTemplateEvbenex : FeedListViewTemplateNormal;
        }
    }
}
