/*
 * Defines the verbs the services use to call the web API; each takes a base URL, a path and a
 * bearer token.
 */
using System.Threading.Tasks;

namespace PoutryApps.Repository
{
    public interface IGenericRepository
    {
        Task<T> GetAsync<T>(string baseUrl, string uri, string token);
        Task<T> PostAsync<T>(string baseUrl, string uri, T data, string token);
        Task<T> PutAsync<T>(string baseUrl, string uri, T data, string token);
        /// <summary>
        /// The two-type overloads send a body of type T but read the reply as TResult.
        /// </summary>
        Task<TResult> PostAsync<T, TResult>(string baseUrl, string uri, T data, string token);
        Task<TResult> PutAsync<T, TResult>(string baseUrl, string uri, T data, string token);
        Task DeleteAsync(string baseUrl, string uri, string token);
    }
}
