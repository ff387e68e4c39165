/*
 * Photo capture contract returning a Plugin.Media MediaFile; compressionQuality defaults to 70 and
 * photoSize to 40 when omitted.
 */
using Plugin.Media.Abstractions;

using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.Services.General
{
    public interface IPhotoService
    {
        Task<MediaFile> TakePhotoAsync(int compressionQuality = 70, int photoSize = 40);
    }
}
