// Stand-in for Akavache's in-memory cache: entries live in a dictionary until they expire.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache
{
    public class InMemoryBlobCache : IBlobCache
    {
        private readonly ConcurrentDictionary<string, (string Data, DateTimeOffset? Expires)> _entries =
            new ConcurrentDictionary<string, (string Data, DateTimeOffset? Expires)>();

        /// <summary>
        /// Takes the data as a string and stores it as is, where Akavache's cache takes byte
        /// arrays.
        /// </summary>
        public IObservable<Unit> Insert(string key, string data, DateTimeOffset? absoluteExpiration = null)
        {
            _entries[key] = (data, absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        public IObservable<string> Get(string key)
        {
            if (_entries.TryGetValue(key, out var entry) && (entry.Expires == null || entry.Expires > DateTimeOffset.Now))
                return Observable.Return(entry.Data);

            _entries.TryRemove(key, out _);
            return Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }
    }
}
