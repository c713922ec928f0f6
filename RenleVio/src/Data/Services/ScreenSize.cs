/*
 * Mutable pair of integer width and height, set together by the constructor.
 */
namespace RenleVio.Data.Services
{
    public struct ScreenSize
    {
        public int Width;
        public int Height;

        public ScreenSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
