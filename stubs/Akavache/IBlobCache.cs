// Stand-in for Akavache's IBlobCache: a key/value store of serialized entries with expiry.
using System;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, string data, DateTimeOffset? absoluteExpiration = null);

        IObservable<string> Get(string key);
    }
}
