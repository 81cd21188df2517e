using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using System.Threading;
using System.Net;
using System.Globalization;
using System.Diagnostics;
using System.Runtime.Serialization;

// Required reference: PresentationCore

namespace FenveZa.Web
{
    /// <summary>
    /// Represents a single web link object returned by the web service
    /// </summary>
    [DataContract]
    public class WebLink
    {
        /// <summary>
        /// Backing data for the <see cref="Image"/> property
        /// </summary>
        private BitmapImage _image;

        /// <summary>
        /// Uniquely identifies this link
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid LinkId { get; internal set; }

        /// <summary>
        /// The display text for the link
        /// </summary>
        [DataMember]
        public string DisplayText { get; internal set; }

        /// <summary>
        /// The tool tip to display for the link
        /// </summary>
        [DataMember]
        public string Tooltip { get; internal set; }

        /// <summary>
        /// The URL to launch when link is clicked
        /// </summary>
        [DataMember]
        public string Url { get; internal set; }

        /// <summary>
        /// <c>True</c> to emphasise the link, <b>false</b> otherwise
        /// </summary>
        [DataMember]
        public bool Emphasise { get; internal set; }

        /// <summary>
        /// The date/time the link was published
        /// </summary>
        [DataMember]
        public DateTime Published { get; internal set; }

        /// <summary>
        /// The number of days this link is to be highlighted as NEW
        /// </summary>
        [DataMember]
        public int NumDaysNew { get; internal set; }

        /// <summary>
        /// The status of the link ("New", "Optional", "Mandatory")
        /// </summary>
        [DataMember]
        public string Status { get; internal set; }

        /// <summary>
        /// The link category
        /// </summary>
        [DataMember]
        public string Category { get; internal set; }

        /// <summary>
        /// The raw base-64 encoded image data
        /// </summary>
        [DataMember(Name = "Image")]
        internal string RawImageData { get; set; }

        /// <summary>
        /// <c>True</c> if this link should only appear when online, <c>false</c> otherwise
        /// </summary>
        [DataMember]
        public bool OnlineOnly { get; internal set; }

        /// <summary>
        /// The image associated with this link
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                // The decoded image is kept in _image, so decoding happens at most once per
                // successful result; a failed decode leaves _image null and will be retried on the
                // next read.
                if (_image != null || string.IsNullOrEmpty(RawImageData))
                {
                    return _image;
                }

                try
                {
                    // Create an image from the raw data
                    using (var inStream = new MemoryStream(Convert.FromBase64String(RawImageData), false))
                    {
                        var img = new BitmapImage();
                        // OnLoad makes the decoder read the whole stream during EndInit, which is
                        // needed because the MemoryStream is disposed when the using block ends.
                        img.CacheOption = BitmapCacheOption.OnLoad;
                        img.BeginInit();
                        img.StreamSource = inStream;
                        img.EndInit();
                        // Freezing makes the bitmap usable from threads other than the one that
                        // decoded it, since links are built on the worker thread and displayed on
                        // the UI thread.
                        img.Freeze();
                        _image = img;
                        return img;
                    }
                }
                catch (Exception)
                {
                    // Should never happen - caller should try to validate the data before creating the object
                    Debug.Fail("Error decoding base64 image data from JSON");
                    return null;
                }
            }
        }

        /// <summary>
        /// <c>True</c> if the link should still be considered 'new'
        /// </summary>
        public bool IsNew
        {
            get
            {
                if (NumDaysNew > 0)
                {
                    // A link published with NumDaysNew of 3 stays new until three days after
                    // Published, compared with local time; zero or negative values never mark a
                    // link as new.
                    return Published.AddDays(NumDaysNew) > DateTime.Now;
                }
                return false;
            }
        }

        /// <summary>
        /// The command to be invoked when this link is clicked
        /// </summary>
        public ICommand LaunchCommand { get; set; }

        /// <summary>
        /// Arbitary tag object
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Check two weblink objects for equality by comparing the <see cref="LinkId"/> property
        /// </summary>
        /// <param name="obj">The object to compare</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var theirLink = obj as WebLink;

            // Equality rests only on LinkId, so two links with the same id but different content
            // are equal, and GetHashCode uses the same field to stay consistent.
            return theirLink != null && LinkId.Equals(theirLink.LinkId);
        }

        /// <summary>
        /// Returns a hash code based on the <see cref="LinkId"/> property
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return LinkId.GetHashCode();
        }
    }

    /// <summary>
    /// A collection of web links
    /// </summary>
    public sealed class WebLinksCollection : List<WebLink>
    {
        /// <summary>
        /// Constructor - empty collection
        /// </summary>
        public WebLinksCollection()
        {
        }

        /// <summary>
        /// Constructor - pre-populated from the given enumeration of web links
        /// </summary>
        /// <param name="links">The links to populate with</param>
        public WebLinksCollection(IEnumerable<WebLink> links)
        {
            AddRange(links);
        }

        /// <summary>
        /// Sets the launch command for each of the links in the collection
        /// </summary>
        /// <param name="command">The command</param>
        public void SetLaunchCommand(ICommand command)
        {
            foreach (var l in this)
            {
                l.LaunchCommand = command;
            }
        }

        /// <summary>
        /// Returns the links sorted by category in ascending order
        /// </summary>
        public IEnumerable<WebLink> SortedByCategory
        {
            // OrderBy is a stable sort, so links in the same category keep their original order;
            // it is evaluated lazily on each enumeration.
            get { return this.OrderBy(l => l.Category); }
        }
    }

    /// <summary>
    /// Manages retrieval of web links from the webservice, with caching and including sample links if there is no data cached or the information
    /// is unavailable.
    /// </summary>
    /// <remarks>
    /// Cached data is stored in the directory indicated by the <see cref="CacheDirectory"/> property and sample data is retrieved from the
    /// directory indicated by <see cref="DefaultDirectory"/> in the format "weblinks-[context].json". The web request URL is specified by the
    /// <see cref="RequestUrl"/> property.
    /// </remarks>
    public class WebLinksManager
    {
        /// <summary>
        /// Struct for attaching data to each web request
        /// </summary>
        private struct RequestData
        {
            /// <summary>
            /// The context string
            /// </summary>
            public string Context;

            /// <summary>
            /// Additional arguments to be included in a web request
            /// </summary>
            public string ExtraArgs;
        }

        /// <summary>
        /// The directory where cached data will be stored
        /// </summary>
        public static string CacheDirectory { get; set; }

        /// <summary>
        /// The directory where 'sample' data will be stored
        /// </summary>
        public static string DefaultDirectory { get; set; }

        /// <summary>
        /// The URL to use to request web links
        /// </summary>
        public static string RequestUrl { get; set; }

        /// <summary>
        /// Raised when the links have been updated. Events are raised first immediately, using the cached data, and then if the new web
        /// request reveals different remote data.
        /// </summary>
        public event EventHandler<WebLinksUpdatedEventArgs> LinksUpdated;

        /// <summary>
        /// Initialise the links manager
        /// </summary>
        /// <param name="requestUrl">The URL to request links</param>
        /// <param name="cacheDirectory">The directory to store cached links</param>
        /// <param name="defaultDirectory">The directory to use for the sample links</param>
        /// <remarks>
        /// <para>
        /// If <paramref name="requestUrl"/> is <c>null</c> or empty, no web requests will be made and the sample links will be loading from
        /// <paramref name="defaultDirectory"/>. As no caching is taking place, this can be used to force the 'sample' links to be loaded..
        /// </para>
        /// <para>
        /// If <paramref name="cacheDirectory"/> is <c>null</c> or empty, caching at be disabled.
        /// </para>
        /// </remarks>
        public static void Initialise(string requestUrl, string cacheDirectory, string defaultDirectory)
        {
            RequestUrl = requestUrl;
            CacheDirectory = cacheDirectory;
            DefaultDirectory = defaultDirectory;
        }

        /// <summary>
        /// Request links for the given context
        /// </summary>
        /// <param name="context">The context to request links for</param>
        /// <param name="extraArgs">Any extra arguments to be added to the HTTP request URL</param>
        /// <returns><c>True</c> if the request was issued, <c>false</c> if <paramref name="context"/> is <c>null</c> or empty</returns>
        /// <remarks>
        /// The request is performed asynchronously. The request may return with no links if the context is not recognised on the
        /// webservice end. If there is a <see cref="CacheDirectory"/> specified, cached links matching the context (if one exists) will be
        /// loaded and the <see cref="LinksUpdated"/> event raised immediately along with any sample links in the <see cref="DefaultDirectory"/>.
        /// </remarks>
        public bool RequestLinks(string context, string extraArgs = "")
        {
            // A null or empty context issues no request and raises no event.
            if (string.IsNullOrEmpty(context))
            {
                return false;
            }

            // Each call starts its own background thread, so overlapping requests can raise their
            // events in any order, and the thread does not keep the process alive on exit.
            var thread = new Thread(DoWork) { IsBackground = true, Name = "WebLinksManagerThread" };
            thread.Start(new RequestData { Context = context, ExtraArgs = extraArgs });

            return true;
        }

        /// <summary>
        /// Performs the caching and gets data from the webservice
        /// </summary>
        /// <param name="o">Data for this worker</param>
        private void DoWork(object o)
        {
            var requestData = (RequestData) o;
            var context = requestData.Context;

            // Get cached data and which raise event - ignore if even that fails
            var cachedLinks = ParseFile(GetContextFilename(CacheDirectory, context)) ?? ParseFile(GetContextFilename(DefaultDirectory, context));

            if (cachedLinks != null)
            {
                // This first event is raised on the worker thread before any web request, so
                // handlers that touch WPF elements must marshal to the UI thread themselves.
                RaiseEvent(context, cachedLinks);
            }

            // Empty URL?
            if (string.IsNullOrEmpty(RequestUrl))
            {
                return;
            }

            // Try to get links from webservice
            try
            {
                var operator_ = RequestUrl.Contains("?") ? "&" : "?";
                // The culture is formatted through CultureInfo.ToString, which yields its name
                // such as "en-GB", so the service receives the UI's current culture name as the
                // lci argument.
                var httpRequestString = string.Format("{0}{1}ctx={2}&lci={3}", RequestUrl, operator_, context,
                    CultureInfo.CurrentCulture);

                if (!string.IsNullOrEmpty(requestData.ExtraArgs))
                {
                    httpRequestString += "&" + requestData.ExtraArgs;
                }

                // Keywords are substituted after the extra arguments are appended, so a
                // "$SYSINFO$" placed in ExtraArgs is replaced as well as one in RequestUrl.
                httpRequestString = WebUriLauncher.SubstitueKeywords(httpRequestString);

                var httpRequest = (HttpWebRequest) WebRequest.Create(httpRequestString);
                httpRequest.Method = "GET";
                httpRequest.ContentType = "application/json";
                // Any failure here, including a non-success HTTP status thrown by GetResponse,
                // falls to the catch below and leaves the earlier cached or sample event as the
                // final result.
                var responseStream = httpRequest.GetResponse().GetResponseStream();

                if (responseStream == null)
                {
                    return;
                }

                var reader = new StreamReader(responseStream, Encoding.UTF8);
                var jsonString = reader.ReadToEnd();
                responseStream.Close();
                reader.Close();

                var links = ParseJsonLinkString(jsonString);

                // The cache file and the event are only updated when the remote reply parses and
                // differs from what was already shown (count, LinkId order or any link's content),
                // so an unchanged reply raises no second event.
                if (links != null && AreLinksDifferent(links, cachedLinks))
                {
                    // The raw JSON text is stored rather than re-serialized, so the cache file
                    // holds exactly what the service sent and is read back by the same ParseFile
                    // path.
                    UpdateCache(context, jsonString);
                    RaiseEvent(context, links);
                }
            }
            catch
            {
                // Ignore - not a lot we can do
            }
        }

        /// <summary>
        /// Load links from JSON file
        /// </summary>
        /// <param name="jsonFile"></param>
        /// <returns></returns>
        private WebLinksCollection ParseFile(string jsonFile)
        {
            if (!File.Exists(jsonFile))
            {
                return null;
            }

            try
            {
                var jsonString = File.ReadAllText(jsonFile);

                return ParseJsonLinkString(jsonString);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a links collection by deserializing the given JSON string
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private WebLinksCollection ParseJsonLinkString(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return ParseJsonStream(stream);
            }
        }

        /// <summary>
        /// Creates a links collection by deserializing from the given stream
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private WebLinksCollection ParseJsonStream(Stream stream)
        {
            var deserializer = new DataContractJsonSerializer(typeof(WebLink[]));

            try
            {
                // A JSON reply that is not an array of link objects, or is missing a required
                // LinkId, makes ReadObject throw and yields null, which DoWork treats as no new
                // data.
                return new WebLinksCollection((WebLink[])deserializer.ReadObject(stream));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Raise the <see cref="LinksUpdated"/> event
        /// </summary>
        /// <param name="context">The context these links apply to</param>
        /// <param name="links">The links that were requested</param>
        private void RaiseEvent(string context, WebLinksCollection links)
        {
            // The delegate is copied first so a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = LinksUpdated;

            if (handler != null)
            {
                handler(this, new WebLinksUpdatedEventArgs(context, links));
            }
        }

        /// <summary>
        /// Update the cache
        /// </summary>
        /// <param name="context">The context name to use for the cache file</param>
        /// <param name="jsonString">The links to cache, as raw JSON text</param>
        private void UpdateCache(string context, string jsonString)
        {
            var filename = GetContextFilename(CacheDirectory, context);

            // A null filename means caching is disabled because no CacheDirectory was given.
            if (filename == null)
            {
                return;
            }

            try
            {
                if (!Directory.Exists(CacheDirectory))
                {
                    Directory.CreateDirectory(CacheDirectory);
                }
                File.WriteAllText(filename, jsonString);
            }
            catch
            {
                // Ignore
            }
        }

        /// <summary>
        /// Checks two lists of web links for equality
        /// </summary>
        /// <param name="links1">The first list</param>
        /// <param name="links2">The second list</param>
        /// <returns><c>True</c> if the lists are different, <b>false</b> otherwise</returns>
        private bool AreLinksDifferent(WebLinksCollection links1, WebLinksCollection links2)
        {
            // Two null lists count as equal, and one null list against a non-null one counts as
            // different, so a first successful reply with no cached data is always cached and
            // raised.
            if (links1 == null && links2 == null)
            {
                return false;
            }

            if (links1 == null || links2 == null)
            {
                return true;
            }

            if (links1.Count != links2.Count)
            {
                return true;
            }

            // Links are compared position by position, by LinkId and by every field the service
            // sends, so a reordered list and an edited link under the same id both count as different.
            for (var i = 0; i < links1.Count; i++)
            {
                WebLink a = links1[i], b = links2[i];
                if (!a.Equals(b) || a.DisplayText != b.DisplayText || a.Tooltip != b.Tooltip || a.Url != b.Url
                    || a.Emphasise != b.Emphasise || a.Published != b.Published || a.NumDaysNew != b.NumDaysNew
                    || a.Status != b.Status || a.Category != b.Category || a.RawImageData != b.RawImageData
                    || a.OnlineOnly != b.OnlineOnly)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the file path to store links for the given context string
        /// </summary>
        /// <param name="directory">The directory to get the filename within</param>
        /// <param name="context">The context string</param>
        /// <returns>The file path</returns>
        private static string GetContextFilename(string directory, string context)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return null;
            }

            // The context is placed into the file name unchanged, so context "Main" maps to
            // "weblinks-Main.json" in both the cache and sample directories.
            var filename = "weblinks-" + context + ".json";

            return Path.Combine(directory, filename);
        }
    }

    /// <summary>
    /// Args for the <see cref="WebLinksManager.LinksUpdated"/> event.
    /// </summary>
    public sealed class WebLinksUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Internal constructor to satisfy XML Schema serialization
        /// </summary>
        internal WebLinksUpdatedEventArgs()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The context these links apply to</param>
        /// <param name="links">The links in this event</param>
        public WebLinksUpdatedEventArgs(string context, WebLinksCollection links)
        {
            Context = context;
            Links = links;
        }

        /// <summary>
        /// The context of the links we are now notifying about
        /// </summary>
        public string Context { get; internal set; }

        /// <summary>
        /// The links in this event
        /// </summary>
        public WebLinksCollection Links { get; internal set; }
    }

    /// <summary>
    /// Handles substitution of any special keywords in the URLs and actually launches a web page based on these keywords
    /// </summary>
    public class WebUriLauncher
    {
        /// <summary>
        /// Specifies a value to be substituted in for the keyword "$SYSINFO$" if encountered in a launch URL
        /// </summary>
        public static string SysInfoString { get; set; }

        /// <summary>
        /// Launchs a URI via the default browser
        /// </summary>
        public static void Launch(string uri)
        {
            try
            {
                Uri target;
                // Only absolute http and https URIs are passed to the shell after substitution, so
                // other schemes and relative paths are silently ignored.
                if (!Uri.TryCreate(SubstitueKeywords(uri), UriKind.Absolute, out target) ||
                    (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }

                // Passing the URI as the file name makes the shell open it with the default
                // browser.
                Process.Start(new ProcessStartInfo(target.AbsoluteUri));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks for any keyword substitutions
        /// </summary>
        /// <param name="url">URL to check for keywords</param>
        /// <returns>New URL with keywords substituted</returns>
        public static string SubstitueKeywords(string url)
        {
            // When SysInfoString is null the keyword is left in place rather than replaced with an
            // empty value; a null url throws here.
            if (url.Contains("$SYSINFO$") && SysInfoString != null)
            {
                url = url.Replace("$SYSINFO$", SysInfoString);
            }

            return url;
        }
    }
}
