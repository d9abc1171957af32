using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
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
