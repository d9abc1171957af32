/*
 * Pairs a downloaded byte array with the HTTP response it came from; the parameterless constructor
 * leaves both null, and either property can be set later.
 */
using System.Net;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebBrowserStreamBytesResult
    {
        public WebBrowserStreamBytesResult()
        {
            ByteArray = null;
            HttpResponse = null;
        }

        public WebBrowserStreamBytesResult(byte[] byteArray, HttpWebResponse httpResponse)
        {
            ByteArray = byteArray;
            HttpResponse = httpResponse;
        }

        public byte[] ByteArray { get; set; }
        public HttpWebResponse HttpResponse { get; set; }
    }
}
