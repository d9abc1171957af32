/*
 * Turns SVG text into the program's image type by rendering it through ImageHelper and wrapping
 * the GDK pixbuf; a failed render gives null, not an empty image.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    /// <summary>
    /// Draws the program's SVG images with GDK.
    /// </summary>
    public class ImageManager
    {
        public class SvgConverterService : ISvgConverterService
        {
            public Daldevel.Drawing.Image Convert(string svgContent, int size)
            {
                var pixbuf = Daldevel.RemoteDesktopManager.Services.ImageHelper.CreateImageFromSVGContent(svgContent, size);
                return pixbuf == null ? null : new Daldevel.Drawing.Image(pixbuf);
            }
        }
    }
}
