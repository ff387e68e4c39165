/*
 * Confirmation states with explicit values 1 to 3, so the default value 0 names no state.
 */
namespace PoutryApps.Models
{
    public enum ConfirmationEnum
    {
        Pending = 1,
        Confirmed = 2,
        Canceled = 3
    }
}
