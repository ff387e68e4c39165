/*
 * Reply to a password change, holding a single bool Result.
 */
namespace PoutrySharedViewModels.Respone
{
    public class ChangePasswordResponse
    {
        public bool Result { get; set; }
    }
}
