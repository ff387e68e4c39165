// Stand-in for Plugin.Media's camera options: JPEG quality and size of the photo to take.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Custom
    }

    public class StoreCameraMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CustomPhotoSize { get; set; } = 100;
    }
}
