namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program's images: SVG files in the Images folder beside the program.
    /// </summary>
    public static class ImageResources
    {
        public const int SmallImageSize = 16;
        public const int LargeImageSize = 48;

        public static ISvgConverterService SvgConverterService { get; set; }

        public static ImageResource GetSmallImage(string name)
        {
            return new ImageResource(name, SmallImageSize);
        }

        public static ImageResource GetLargeImage(string name)
        {
            return new ImageResource(name, LargeImageSize);
        }
    }
}
