namespace PoutryApps.Controls
{
    /// <summary>
    /// Menu button; derives from XamarinControls ImageButton so Style MenuButton applies.
    /// </summary>
    public class CustomButton : XamarinControls.Controls.ImageButton
    {
    }
}
