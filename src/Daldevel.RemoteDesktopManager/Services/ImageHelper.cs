/*
 * Converts SVG text to a Gdk.Pixbuf at a requested size. GDK's own loader is tried first on the
 * UTF-8 bytes. If it throws, the SVG is rasterized with Svg.Skia instead, encoded to PNG and
 * loaded back as a Pixbuf; null comes back when Skia yields no picture.
 */
using System;
using System.IO;
using System.Text;
using Gtk;
using SkiaSharp;
using Svg.Skia;

using Image = Gtk.Image;

namespace Daldevel.RemoteDesktopManager.Services;

public static class ImageHelper
{
    public static Gdk.Pixbuf? CreateImageFromSVGContent(string content, int size)
    {
        try
        {
            // we use dispose to prevent memory leak
            var loader = new Gdk.PixbufLoader(Encoding.UTF8.GetBytes(content), size, size);
            try
            {
                return loader.Pixbuf;
            }
            finally
            {
                loader.Close(); // Release resources
                loader.Dispose();
            }
        }
        catch (Exception)
        {
            // The loader can reject a correct svg; render it with Skia instead.
            return ConvertSVGToPNG(content, size);
        }
    }

    /// <summary>
    /// The PNG is only an in-memory step; the result is a Pixbuf decoded from it.
    /// </summary>
    private static Gdk.Pixbuf? ConvertSVGToPNG(string content, int size)
    {
        var svg = new SKSvg();
        using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(content)))
        {
            svg.Load(ms);
        }

        var picture = svg.Picture;
        if (picture == null)
            return null;

        var svgSize = picture.CullRect.Size;
        float scaleX = size / svgSize.Width;
        float scaleY = size / svgSize.Height;
        // The smaller scale makes the whole drawing fit a size×size box with its aspect ratio
        // kept; a 200×100 SVG at size 48 gives scaleX 0.24, scaleY 0.48, scale 0.24 and a 48×24
        // bitmap.
        float scale = Math.Min(scaleX, scaleY);

        int scaledWidth = (int)(svgSize.Width * scale);
        int scaledHeight = (int)(svgSize.Height * scale);

        using var bitmap = new SKBitmap(scaledWidth, scaledHeight, isOpaque: false);
        using var canvas = new SKCanvas(bitmap);
        canvas.Clear(SKColors.Transparent);
        canvas.Scale(scale);
        canvas.DrawPicture(picture);
        canvas.Flush();

        // Encode SKBitmap to PNG
        using var image = SKImage.FromBitmap(bitmap);
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        using var stream = new MemoryStream(data.ToArray());
        return new Gdk.Pixbuf(stream);
    }
}
