/*
 * Kinds of menu entry: a plain item, a page link, or logout.
 */
namespace PoutryApps.Enumerations
{
    public enum MenuItemType
    {
        Normal,
        NavigatePage,
        Logout
    }
}
