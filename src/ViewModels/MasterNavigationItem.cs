/*
 * Holds one navigation menu entry: its label, its icon, the page type it opens and its kind, which
 * the constructor sets to Normal unless an initializer overrides it.
 */
using System;
using Xamarin.Forms;
using PoutryApps.Enumerations;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MasterNavigationItem : BaseViewModel
    {
        public string Text { get; set; }
        public ImageSource Icon { get; set; }
        public Type Target { get; set; }
        public MenuItemType MenuItemType { get; set; }

        public MasterNavigationItem()
        {
            MenuItemType = MenuItemType.Normal;
        }
    }
}
