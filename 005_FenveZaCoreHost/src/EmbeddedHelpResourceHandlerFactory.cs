/*
 * Serves help content for the prg URL scheme in the embedded CefSharp browser. Each request URL is
 * decoded and stripped of its fragment, rejected with 404 if any segment is "..", otherwise
 * streamed from the device support PRG provider with a MIME type guessed from the file name.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using CefSharp;
using FenveZa.DeviceSupport;

namespace FenveZa.Core.Host
{
    public class EmbeddedHelpResourceHandlerFactory : ISchemeHandlerFactory
    {
        public static string SchemeName => "prg";

        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            // Decoding first means an encoded %2e%2e segment is still caught by the ".." check.
            var uri = HttpUtility.UrlDecode(request.Url);
            uri = uri.Split('#')[0];

            if (HasParentSegment(uri))
            {
                return ResourceHandler.ForErrorMessage("Not Found", HttpStatusCode.NotFound);
            }

            var mime = MimeMapping.GetMimeMapping(Path.GetFileName(uri));
            return ResourceHandler.FromStream(DeviceSupportProvider.PrgProvider.OpenPrgFile(uri), mime);
        }

        private static bool HasParentSegment(string path)
        {
            foreach (var segment in path.Split('/', '\\'))
            {
                // Trim makes a segment such as " .. " count as a parent segment too.
                if (segment.Trim() == "..")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
