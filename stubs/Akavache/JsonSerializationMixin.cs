// Stand-in for Akavache's object extensions: values are stored as JSON text.
using System;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            // Values are stored here as JSON text, whereas Akavache itself inserts serialized
            // bytes.
            return blobCache.Insert(key, JsonConvert.SerializeObject(value), absoluteExpiration);
        }

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(data));
        }
    }
}
