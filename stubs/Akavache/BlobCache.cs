// Stand-in for Akavache's BlobCache: the app-wide cache instances (both kept in memory here).
namespace Akavache
{
    public static class BlobCache
    {
        public static IBlobCache LocalMachine { get; } = new InMemoryBlobCache();

        public static IBlobCache InMemory { get; } = new InMemoryBlobCache();
    }
}
