using System;
using SkiaSharp;
using TorraTor.Codes;

namespace TorraTorHost
{
    /// <summary>
    /// The Android head's image service: scales the image to fit width × height, keeping its
    /// proportions, and encodes it as JPEG.
    /// </summary>
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height, string imagePath)
        {
            using (var original = SKBitmap.Decode(imageData))
            {
                var scale = Math.Min(1, Math.Min(width / original.Width, height / original.Height));
                var size = new SKImageInfo(Math.Max(1, (int)(original.Width * scale)), Math.Max(1, (int)(original.Height * scale)));
                using (var resized = original.Resize(size, new SKSamplingOptions(SKFilterMode.Linear)))
                using (var image = SKImage.FromBitmap(resized))
                using (var jpeg = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                    return jpeg.ToArray();
            }
        }
    }
}
