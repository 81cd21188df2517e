/*
 * Serves prg-scheme pages to the embedded browser: it decodes the request URL, drops its
 * #fragment, guesses a MIME type from the file name and returns the PRG provider's stream for that
 * URL.
 */
using CefSharp;
using System;
using System.Web;

namespace FenveZa.PRG_Viewer
{
	public class EmbeddedHelpResourceHandlerFactory : ISchemeHandlerFactory
	{
		public static string SchemeName => "prg";

		public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
		{
			string url = HttpUtility.UrlDecode(request.Url);
			url = url.Split('#')[0];
			string mimeType = System.Web.MimeMapping.GetMimeMapping(System.IO.Path.GetFileName(url));
			return ResourceHandler.FromStream(DeviceSupport.DeviceSupportProvider.PrgProvider.OpenPrgFile(url), mimeType, true);
		}
	}
}
