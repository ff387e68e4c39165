/*
 * Registration contract with two asynchronous steps: applying an invitation code and submitting a
 * RegistrationModel form.
 */
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    public interface IRegistrationService
    {
        Task UseInvitationCode(string code);
        Task SubmitRegistrationForm(RegistrationModel registrationModel);
    }
}
