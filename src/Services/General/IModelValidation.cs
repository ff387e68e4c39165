/*
 * One awaitable check that returns whether a model passes validation.
 */
using System.Threading.Tasks;

namespace PoutryApps.Services.General
{
    public interface IModelValidation
    {
        Task<bool> IsModelValid();
    }
}
