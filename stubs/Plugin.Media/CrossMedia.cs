// Stand-in for Plugin.Media's CrossMedia: the current device camera, replaceable by the host.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new NoCameraMedia();

        private class NoCameraMedia : IMedia
        {
            /// <summary>
            /// No camera here; the real plug-in reports the device's camera.
            /// </summary>
            public bool IsCameraAvailable => false;

            public bool IsTakePhotoSupported => false;

            public Task<bool> Initialize() => Task.FromResult(true);

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);
        }
    }
}
