/*
 * Declares resizing of image bytes to a given width and height, with a path argument.
 */
namespace TorraTor.Codes
{
    public interface IMediaService
    {
        byte[] ResizeImage(byte[] imageData, float width, float height, string imagePath);
    }
}
