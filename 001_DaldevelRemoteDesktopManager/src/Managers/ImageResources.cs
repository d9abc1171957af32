using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Turns SVG content into an image of the given size.
    /// </summary>
    public interface ISvgConverterService
    {
        Daldevel.Drawing.Image Convert(string svgContent, int size);
    }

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

    public class ImageResource
    {
        public ImageResource(string name, int size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; }

        public int Size { get; }

        public string FileName => Path.Combine(AppContext.BaseDirectory, "Images", Name + ".svg");

        /// <summary>
        /// The image drawn at its size; null when the image or the converter is missing.
        /// </summary>
        public Daldevel.Drawing.Image ToPixbuf()
        {
            if (ImageResources.SvgConverterService == null || !File.Exists(FileName))
                return null;

            return ImageResources.SvgConverterService.Convert(File.ReadAllText(FileName), Size);
        }
    }
}
