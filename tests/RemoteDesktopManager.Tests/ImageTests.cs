using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class ImageTests
    {
        [Fact]
        public void SvgContentBecomesAPixbufOfTheSize()
        {
            var pixbuf = ImageHelper.CreateImageFromSVGContent("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\"><rect width=\"100\" height=\"100\" fill=\"#ff0000\"/></svg>", 24);

            Assert.Equal(24, pixbuf.Width);
            Assert.Equal(24, pixbuf.Height);
        }

        [Fact]
        public void TheApplicationIconIsDrawnThroughTheProgramsConverter()
        {
            ImageResources.SvgConverterService = new Client.ImageManager.SvgConverterService();

            var icon = ApplicationManager.Descriptor.ApplicationIcon;

            Assert.Equal(ImageResources.SmallImageSize, icon.Pixbuf.Width);
        }
    }
}
