// Stand-in for CefSharp (the embedded Chromium browser, not served): the custom-scheme contracts the host
// registers its help scheme with. There is no browser, so nothing ever requests a resource through them.
using System.IO;
using System.Net;

namespace CefSharp
{
    /// <summary>A browser instance.</summary>
    public interface IBrowser
    {
    }

    /// <summary>A frame of a browser.</summary>
    public interface IFrame
    {
    }

    /// <summary>A resource request.</summary>
    public interface IRequest
    {
        string Url { get; }
    }

    /// <summary>Answers one resource request.</summary>
    public interface IResourceHandler
    {
    }

    /// <summary>Makes the handler for each request of a custom scheme.</summary>
    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    /// <summary>A custom scheme and the factory that answers its requests.</summary>
    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    /// <summary>A handler answering with a stream or an error status.</summary>
    public class ResourceHandler : IResourceHandler
    {
        public Stream Stream { get; private set; }

        public string MimeType { get; private set; }

        public HttpStatusCode StatusCode { get; private set; } = HttpStatusCode.OK;

        public static ResourceHandler FromStream(Stream stream, string mimeType)
        {
            return new ResourceHandler { Stream = stream, MimeType = mimeType };
        }

        public static ResourceHandler FromStream(Stream stream, string mimeType, bool autoDisposeStream)
        {
            return FromStream(stream, mimeType);
        }

        public static ResourceHandler ForErrorMessage(string html, HttpStatusCode statusCode)
        {
            return new ResourceHandler { MimeType = "text/html", StatusCode = statusCode };
        }
    }

    /// <summary>Browser log level.</summary>
    public enum LogSeverity
    {
        Default,
        Verbose,
        Info,
        Warning,
        Error,
        Fatal,
        Disable = 99
    }
}
