namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Turns SVG content into an image of the given size.
    /// </summary>
    public interface ISvgConverterService
    {
        Daldevel.Drawing.Image Convert(string svgContent, int size);
    }
}
