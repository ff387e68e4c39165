using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Gives data services a blob cache; the local machine cache when none is passed.
    /// </summary>
    public abstract class BaseService
    {
        protected IBlobCache Cache { get; }

        protected BaseService(IBlobCache cache)
        {
            Cache = cache ?? BlobCache.LocalMachine;
        }

        /// <summary>
        /// Returns default(T) when the key is absent or expired.
        /// </summary>
        protected async Task<T> GetFromCache<T>(string key)
        {
            try
            {
                return await Cache.GetObject<T>(key);
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
        }
    }
}
