namespace TorraTor.Codes
{
    public interface IMediaService
    {
        /// <summary>
        /// Returns the resized image as a byte array. The target width and height are floats.
        /// </summary>
        byte[] ResizeImage(byte[] imageData, float width, float height, string imagePath);
    }
}
