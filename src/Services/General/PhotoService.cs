/*
 * Asks the media plug-in for one photo, giving null early when the device reports no camera or no
 * photo support.
 */
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Takes a photo with the device camera through the media plug-in; null when cancelled.
    /// </summary>
    public class PhotoService : IPhotoService
    {
        public async Task<MediaFile> TakePhotoAsync(int compressionQuality = 70, int photoSize = 40)
        {
            // The plug-in is initialized before its camera flags are read.
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return null;
            }
            // With PhotoSize.Custom the plug-in scales the photo to photoSize percent of full size
            // (40 by default).
            return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                CompressionQuality = compressionQuality,
                PhotoSize = PhotoSize.Custom,
                CustomPhotoSize = photoSize
            });
        }
    }
}
