using Xamarin.Forms;

namespace XamarinControls.Controls
{
    /// <summary>
    /// Menu button with an image (Button.Image); target type of Style MenuButton.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
