/*
 * Serves help HTML fragments for ids from Markdown files named in a ContextHelpConfig. Harvesting
 * fills the config's Refs with file ids, prefixed heading ids and aliases that point to
 * "file#heading". GetHelp maps an id, optionally qualified by a context, through Refs to a file
 * and a heading. It parses and caches that file, renders the section under the matching heading,
 * and caches the fragment. While rendering, links are rewritten so that images resolve against the
 * base URI and .md links use the "md" scheme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Markdig;
using Markdig.Renderers;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using NLog;

namespace FenveZa.Services.Help.ContextHelp {
    public class MarkdownContextHelp : IContextHelpProvider {
        private const string MdSchemeName = "md";
        private readonly string _baseDir;
        private readonly Uri _baseUri;
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
        private readonly ContextHelpConfig _config;
        private static readonly List<string> ImageFileExtensions = new List<string> { ".png", ".gif", ".jpg", ".avi" };
        /// <summary>
        /// Holds the parsed document and its metadata per absolute file URI. An entry is filled on
        /// the first GetHelp for a file and reused afterwards.
        /// </summary>
        private readonly Dictionary<Uri, Tuple<ContextHelpFileMetadata, MarkdownDocument>> _mdCache;
        /// <summary>
        /// Holds rendered fragments keyed by the plain id or by the "context_id" key they were
        /// requested under. Nothing in this class removes entries.
        /// </summary>
        private Dictionary<string, string> _fragmentCache;
        // Built once and reused for every parse and renderer setup; a built pipeline does not change.
        private readonly MarkdownPipeline _pipeline = new MarkdownPipelineBuilder().UseYamlFrontMatter().EnableTrackTrivia().UseAdvancedExtensions().Build();

        private string _htmlTemplate;

        public MarkdownContextHelp(string configFile) {
            _mdCache = new Dictionary<Uri, Tuple<ContextHelpFileMetadata, MarkdownDocument>>();
            _fragmentCache = new Dictionary<string, string>();

            _baseDir = Path.GetDirectoryName(configFile);
            // The trailing slash makes relative links resolve inside the help directory rather
            // than beside it.
            _baseUri = new Uri("file://" + _baseDir + "/");

            // Read runs the harvester while loading, so Refs already holds the harvested ids when
            // the constructor returns.
            _config = ContextHelpConfig.Read(configFile, ContextHelpIdHarvester);
        }

        public MarkdownContextHelp(ContextHelpConfig config) {
            _mdCache = new Dictionary<Uri, Tuple<ContextHelpFileMetadata, MarkdownDocument>>();
            _fragmentCache = new Dictionary<string, string>();

            _baseDir = config.Directory;
            _baseUri = new Uri("file://" + _baseDir + "/");

            // Harvesting writes into the caller's config object, adding the ids of every harvested
            // Markdown file to its Refs.
            config.HarvestRefFiles(ContextHelpIdHarvester);

            _config = config;
        }

        public string Identifier => "markdig";

        public Uri BaseUrl => _baseUri;

        public IEnumerable<string> Refs => _config.Refs.Keys;

        public string GetHelp(string id, string context = null, bool wrapInTemplate = false) {

            string source = null;
            Log.Trace("Help Id lookup {0}:{1}", context, id);

            // A "#" id with a context means that the context itself names the help, so
            // GetHelp("#", "intro") looks up "intro" with no context.
            if (id == "#" && !string.IsNullOrEmpty(context)) {
                id = context;
                context = null;
            }

            // try to find the ref in the config
            string cacheIndex = id;
            // A context-qualified key is tried first, in the fragment cache and then in Refs. For
            // example, GetHelp("save", "editor") tries "editor_save". When Refs has that key, the
            // fragment is cached under it.
            if (context != null) {
                string refId = $"{context}_{id}";
                if (_fragmentCache.ContainsKey(refId)) {
                    return wrapInTemplate ? ToHtmlDocument(_fragmentCache[refId]) : _fragmentCache[refId];
                }
                else if (_config.Refs.TryGetValue(refId, out source))
                    cacheIndex = refId;
            }

            // Falls back to the plain id. An id found in neither the fragment cache nor Refs
            // yields an empty string.
            if (source == null) {
                // try to retrieve from cache
                if (_fragmentCache.ContainsKey(id)) {
                    return wrapInTemplate ? ToHtmlDocument(_fragmentCache[id]) : _fragmentCache[id];
                } else if (!_config.Refs.TryGetValue(id, out source)) {
                    return string.Empty;
                }
            }

            Log.Trace("Help source: {0}", source);

            // look for a fragment in the path
            int index = source.IndexOf('#');
            // A "#anchor" suffix names the heading to render and replaces the id, so
            // "guide.md#save" gives source "guide.md" and id "save". A trailing "#" is stripped
            // without changing the id, and a source that starts with "#" is not split.
            if (index > 0) {
                if (index < source.Length - 1) {
                    id = source.Substring(index + 1);
                }
                source = source.Substring(0, index);
            }

            string file = LocalisedPathHelper.GetLocalisedAbsolutePath(source, _baseDir);

            // build the absolute uri
            if (!Uri.TryCreate(file, UriKind.Absolute, out Uri uri)) {
                // The error text is returned as the help content instead of an empty string, and
                // nothing is cached for it.
                Log.Error("Failed to load file {0}", file);
                return "Failed to load file: " + file;
            }

            // configure renderer
            var writer = new StringWriter();
            var renderer = new HtmlRenderer(writer);
            renderer.LinkRewriter += OnRendererLinkRewriter;

            // The pipeline sets up the renderer on every call, whether or not the file is cached.
            _pipeline.Setup(renderer);

            // Load markdown and create metadata
            if (!_mdCache.ContainsKey(uri)) {

                // Each file is parsed at most once. Later calls for the same URI reuse the stored
                // document, so edits to the file are not picked up.
                MarkdownDocument markdown = Markdown.Parse(File.ReadAllText(uri.LocalPath), _pipeline);
                ContextHelpFileMetadata metadata = ContextHelpFileMetadata.Create(markdown);

                _mdCache.Add(uri, new Tuple<ContextHelpFileMetadata, MarkdownDocument>(metadata, markdown));
            }

            // axtract relevant section
            ContextHelpFileMetadata md;
            MarkdownDocument content;
            {
                var tuple = _mdCache[uri];
                md = tuple.Item1;
                content = tuple.Item2;
            }

            bool renderBlock = false;
            int renderBlockLevel = 0;
            // Renders from the first heading whose attribute id matches, up to but not including
            // the next heading at the same or a higher level. Starting at a level-2 heading,
            // level-3 subsections are included, and the next level-2 or level-1 heading stops
            // rendering. If no heading matches, the fragment is empty and that empty string is
            // cached.
            foreach (var block in content) {
                if (block is HeadingBlock heading) {
                    string headingId = id;
                    // Harvested keys carry the file's context prefix but heading attributes do
                    // not, so the first case-insensitive occurrence of the prefix is removed. For
                    // example, prefix "ed_" with id "ed_save" gives "save".
                    if (md.ContextPrefix != null) {
                        int index1 = id.IndexOf(md.ContextPrefix, StringComparison.OrdinalIgnoreCase);
                        if (index1 >= 0) {
                            headingId = id.Remove(index1, md.ContextPrefix.Length);
                        }
                    }
                    if (!renderBlock && block.TryGetAttributes()?.Id == headingId) {
                        renderBlock = true;
                        renderBlockLevel = heading.Level;
                    }
                    else if (renderBlock && heading.Level <= renderBlockLevel)
                        break;
                }
                if (renderBlock)
                    renderer.Write(block);
            }

            writer.Flush();
            string html = writer.ToString();

            // The bare fragment is cached and the template is applied per call when requested.
            // Dictionary.Add throws if the key is already present.
            _fragmentCache.Add(cacheIndex, html);

            if (wrapInTemplate)
                html = ToHtmlDocument(html);

            return html;
        }

        /// <summary>
        /// Returns the raw Refs value, which for aliases carries a "#heading" suffix and is not
        /// localised. Unknown ids give an empty string.
        /// </summary>
        public string GetHelpEditableSource(string id) {
            string file;
            if (_config.Refs.TryGetValue(id, out file)) {
                return file;
            }
            return string.Empty;
        }

        /// <summary>
        /// The template is read and its $cwd$ placeholder replaced only once; $content$ is replaced
        /// on each call. Path.Combine returns its second argument when that argument is rooted, so
        /// the absolute path stored by Read is used as it is.
        /// </summary>
        public string ToHtmlDocument(string html) {

            if (_htmlTemplate == null) {
                var templateLines = File.ReadAllText(Path.Combine(_baseDir, _config.HtmlTemplate));
                _htmlTemplate = templateLines.Replace("$cwd$", new Uri(_baseDir).ToString());
            }

            return _htmlTemplate.Replace("$content$", html);
        }

        /// <summary>
        /// Absolute links and text that does not parse as a URI pass through unchanged. Relative
        /// links are resolved against the base URI. Images become absolute file URIs, and the
        /// extension test is lower-cased, so "a.PNG" counts as an image. .md links get the "md"
        /// scheme so that HelpService.ShowHelp(Uri) can route them by scheme. All other relative
        /// links are returned as written.
        /// </summary>
        private string OnRendererLinkRewriter(string s) {

            if (!Uri.TryCreate(s, UriKind.RelativeOrAbsolute, out Uri uri)) {
                return s;
            }

            if (uri.IsAbsoluteUri) {
                return s;
            }

            if (!Uri.TryCreate(_baseUri, s, out uri)) {
                return s;
            }

            var path = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);

            var index = path.LastIndexOf('.');
            var extension = index > 0 ? path.Substring(index).ToLower() : string.Empty;

            if (ImageFileExtensions.Contains(extension)) {
                return uri.ToString();
            }

            if (extension == ".md") {
                return new UriBuilder(uri) {
                    Scheme = MdSchemeName
                }.ToString();
            }

            return s;
        }

        /// <summary>
        /// Uses its own pipeline with generic attributes so that id attributes on headings are
        /// read. The file id and every heading id are mapped to the file. Heading keys gain the
        /// context prefix unless they already start with it. Aliases whose target is a heading in
        /// the file map to "file#heading", and all other aliases are dropped. For example, prefix
        /// "ed_", heading "save" and alias "store" → "save" give ed_save → file and ed_store →
        /// file#save. Later files overwrite existing keys, and on failure the entries already added
        /// stay.
        /// </summary>
        private void ContextHelpIdHarvester(ContextHelpConfig config, string filename) {
            Log.Info("Markdown refs harvester processing file {0} for context ids", filename);

            try {
                MarkdownPipelineBuilder markdownPipelineBuilder = new MarkdownPipelineBuilder().UseYamlFrontMatter().UseGenericAttributes();
                MarkdownPipeline pipeline = markdownPipelineBuilder.Build();
                MarkdownDocument markdown = Markdown.Parse(File.ReadAllText(filename), pipeline);
                var ids = markdown.Descendants<HeadingBlock>().Where(h => h.GetAttributes().Id != null).Select(h => h.GetAttributes().Id).ToList();
                var metadata = ContextHelpFileMetadata.Create(markdown);

                // add the file id
                config.Refs[metadata.Id] = filename;

                // add heading matadata
                foreach (var id in ids) {
                    var key = (metadata.ContextPrefix != null && !id.StartsWith(metadata.ContextPrefix)) ?
                        metadata.ContextPrefix + id : id;
                    config.Refs[key] = filename;
                }

                // add aliases
                foreach (var alias in metadata.Aliases) {
                    var refId = alias.Value;
                    var key = alias.Key;
                    if (ids.Contains(refId)) {
                        if (metadata.ContextPrefix != null && !key.StartsWith(metadata.ContextPrefix)) {
                            key = metadata.ContextPrefix + key;
                        }
                        config.Refs[key] = filename + "#" + refId;
                    }
                }

            }
            catch (Exception ex) {
                Log.Warn(ex, "Unable to harvest file {0}", filename);
            }
        }

        /// <summary>
        /// Adds and overwrites Refs keys but removes none, and leaves both caches untouched, so
        /// fragments that were already rendered keep their old content.
        /// </summary>
        public void RefreshFileEntries() {

            _config.HarvestRefFiles(ContextHelpIdHarvester);
        }

        #region StyleSheet Stuff

        /// <summary>
        /// Looks for style.css in the base directory. It returns null when the file is absent and
        /// an empty string when the lookup throws; GetStylesheet treats both as no stylesheet.
        /// </summary>
        private string GetStylesheetSourcePath() {
            try {
                var dir = new DirectoryInfo(this.BaseUrl.LocalPath);

                if (dir.Exists) {
                    return dir.GetFiles("style.css").FirstOrDefault()?.FullName;
                }
            }
            catch (Exception ex) {
                Log.Error(ex);
            }
            return string.Empty;
        }

        public string GetStylesheet() {
            var cssFile = GetStylesheetSourcePath();
            if (!string.IsNullOrEmpty(cssFile)) {
                try {
                    return File.ReadAllText(cssFile);
                }
                catch (Exception ex) {
                    Log.Error(ex);
                }
            }
            Log.Warn("No stylesheet found - tooltip will look bad");
            return string.Empty;
        }
        #endregion
    }

}
