namespace Daldevel.Drawing
{
    /// <summary>
    /// An image of the application, held as a GDK pixbuf.
    /// </summary>
    public class Image
    {
        public Image(Gdk.Pixbuf pixbuf)
        {
            Pixbuf = pixbuf;
        }

        public Gdk.Pixbuf Pixbuf { get; }
    }
}
