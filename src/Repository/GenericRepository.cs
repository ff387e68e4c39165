/*
 * Sends JSON requests for every service. Each public method picks an HTTP verb, joins the base URL
 * with the path, and hands off to SendAsync. SendAsync adds a bearer header and a JSON body when
 * they are given, reads the reply as text, and then either throws a ServiceException built by
 * ReadError or deserializes the text into the requested type. An empty reply gives default(T),
 * which is null for reference types.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Repository
{
    /// <summary>
    /// JSON over one shared HttpClient; a non-success status becomes a ServiceException.
    /// </summary>
    public class GenericRepository : IGenericRepository
    {
        /// <summary>
        /// Created once and reused by every call; headers are set only on each HttpRequestMessage,
        /// never on this shared client.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        public Task<T> GetAsync<T>(string baseUrl, string uri, string token)
        {
            // baseUrl and uri are joined with no separator, so one of them must carry the slash.
            return SendAsync<T>(HttpMethod.Get, baseUrl + uri, null, token);
        }

        public Task<T> PostAsync<T>(string baseUrl, string uri, T data, string token)
        {
            return SendAsync<T>(HttpMethod.Post, baseUrl + uri, data, token);
        }

        public Task<T> PutAsync<T>(string baseUrl, string uri, T data, string token)
        {
            return SendAsync<T>(HttpMethod.Put, baseUrl + uri, data, token);
        }

        public Task<TResult> PostAsync<T, TResult>(string baseUrl, string uri, T data, string token)
        {
            return SendAsync<TResult>(HttpMethod.Post, baseUrl + uri, data, token);
        }

        public Task<TResult> PutAsync<T, TResult>(string baseUrl, string uri, T data, string token)
        {
            return SendAsync<TResult>(HttpMethod.Put, baseUrl + uri, data, token);
        }

        public Task DeleteAsync(string baseUrl, string uri, string token)
        {
            // Any reply body is read as object and thrown away; only a failing status has an
            // effect.
            return SendAsync<object>(HttpMethod.Delete, baseUrl + uri, null, token);
        }

        private static async Task<T> SendAsync<T>(HttpMethod method, string url, object data, string token)
        {
            using (var request = new HttpRequestMessage(method, url))
            {
                // A null or empty token sends no Authorization header, which is how anonymous
                // calls go out.
                if (!string.IsNullOrEmpty(token))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (data != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                using (var response = await _httpClient.SendAsync(request))
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // The body is read before the status check so that an error reply's text can
                    // be passed to ReadError.
                    if (!response.IsSuccessStatusCode)
                        throw new ServiceException(ReadError(content, response.ReasonPhrase)) { StatusCode = (int)response.StatusCode };

                    // A body that is only whitespace counts as empty and gives default(T) without
                    // parsing.
                    return string.IsNullOrWhiteSpace(content) ? default(T) : JsonConvert.DeserializeObject<T>(content);
                }
            }
        }

        private static ErrorResponse ReadError(string content, string reasonPhrase)
        {
            try
            {
                // If the body parses to null, parses but has no Errors, or fails to parse, the
                // code falls through to an ErrorResponse built from the reason phrase.
                var error = JsonConvert.DeserializeObject<ErrorResponse>(content);
                if (error?.Errors != null)
                    return error;
            }
            catch (JsonException)
            {
            }
            return new ErrorResponse(reasonPhrase);
        }
    }
}
