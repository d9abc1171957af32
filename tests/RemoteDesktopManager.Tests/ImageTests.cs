using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class ImageTests
    {
        /// <summary>
        /// The icon's SVG becomes a pixbuf of the small size through the converter the program
        /// registers at start.
        /// </summary>
        [Fact]
        public void TheApplicationIconIsDrawnThroughTheProgramsConverter()
        {
            ImageResources.SvgConverterService = new Client.ImageManager.SvgConverterService();

            var icon = ApplicationManager.Descriptor.ApplicationIcon;

            Assert.Equal(ImageResources.SmallImageSize, icon.Pixbuf.Width);
            Assert.Equal(ImageResources.SmallImageSize, icon.Pixbuf.Height);
        }
    }
}
