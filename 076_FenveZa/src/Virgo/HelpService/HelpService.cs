/*
 * Finds help for objects by asking each imported IHelpProvider whether it has help for the object.
 * When exactly one provider matches and it declares the type cacheable, that provider is cached
 * per runtime type and checked again on later lookups. When several match, they are ordered by
 * ascending Priority and the first one is used. The service also keeps a key-to-path registry of
 * context help config files and builds one MarkdownContextHelp per key on first request. Showing
 * help delegates to the chosen provider and can activate the help tool window.
 */
using FenveZa.Core;
using FenveZa.Services.Help.ContextHelp;
using FenveZa.Services.UI.Workspace;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace FenveZa.Virgo.HelpService {

    [Export(typeof(Services.Help.IHelpService))]
    public class HelpService : Services.Help.IHelpService
    {
        [ImportMany]
        private IEnumerable<Services.Help.IHelpProvider> _helpProviders;

        [Import]
        private Lazy<IGlobalWorkspaceManager> _globalWorkspaceManager;

        /// <summary>
        /// Holds a provider per runtime type, filled only when a single cacheable provider matched.
        /// GetHelpProvider checks an entry again before using it.
        /// </summary>
        private readonly Dictionary<Type, Services.Help.IHelpProvider> _providerCache;
        private readonly Dictionary<string, string> _helpSources = new Dictionary<string, string>();

        private const string HelpPanelId = "HelpPanelHost";

        public HelpService()
        {
            _providerCache = new Dictionary<Type, Services.Help.IHelpProvider>();
        }

        /// <summary>
        /// Returns true if help is available for the respective object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsHelpAvailableForObject(object obj)
        {
            return GetHelpProvider(obj) != null;
        }

        /// <summary>
        /// Passes the calling object to the <see cref="Services.Help.IHelpProvider"/> for displaying the help for this object.
        /// The Workspace gets activated and brought into View if <param name="bringIntoView"> is set to true.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="bringIntoView"></param>
        /// <returns></returns>
        public bool ShowHelp(object obj, bool bringIntoView = false)
        {
            var provider = GetHelpProvider(obj);

            if (provider != null)
            {
                provider.ShowHelp(obj);

                if (bringIntoView)
                {
                    ShowHelpPanelInWorkspace();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the uri to the <see cref="Services.Help.IHelpProvider"/> whose scheme matches it for displaying the help.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="context"></param>
        /// <param name="bringIntoView"></param>
        /// <returns></returns>
        public bool ShowHelp(Uri uri, object context, bool bringIntoView = false)
        {
            // Picks the first provider whose UriScheme equals the URI's scheme, ignoring case,
            // such as the "md" links written by MarkdownContextHelp. With no match the method
            // returns false.
            var provider = _helpProviders.FirstOrDefault(hp => string.Equals(hp.UriScheme, uri.Scheme, StringComparison.InvariantCultureIgnoreCase));

            return provider?.ShowHelp(uri) ?? false;
        }

        /// <summary>
        /// Returns an instance of IHelpProvider for this object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public Services.Help.IHelpProvider GetHelpProvider(object obj, object context = null) {

            // A null object has no help, so IsHelpAvailableForObject(null) is false.
            if (obj == null)
                return null;

            Type type = obj.GetType();
            var provider = GetCachedProvider(type);
            // A cached provider that no longer claims the object is removed from the cache and a
            // full search runs, which may cache a provider again.
            if (provider != null) {
                if (!provider.IsHelpAvailableForObject(obj)) {
                    provider = null;
                    RemoveCachedProvider(type);
                }
            }
            return provider ?? FindProvider(obj);
        }

        public IEnumerable<Services.Help.IHelpProvider> GetHelpProviders(object obj) {
            return FindProviders(obj);
        }

        /// <summary>
        /// Returns an instance of IHelpProvider when passed in the name.
        /// </summary>
        /// <param name="helpProviderId"></param>
        /// <returns></returns>
        public Services.Help.IHelpProvider GetNamedHelpProvider(string helpProviderId)
        {
            return _helpProviders.FirstOrDefault(hp => hp.Name == helpProviderId);
        }

        /// <summary>
        /// Nonexistent paths are ignored without notice. A repeated key replaces the path, but a
        /// provider already built for that key stays in the static cache.
        /// </summary>
        public void RegisterContextHelpSource(string sourceKey, string path) {
            if (!File.Exists(path))
                return;
            _helpSources[sourceKey] = path;
        }

        public string GetContextHelpSourcePath(string key) {
            if (!_helpSources.TryGetValue(key, out string path))
                return null;
            return path;
        }

        /// <summary>
        /// Static, so built providers are shared by every HelpService instance.
        /// </summary>
        private static Dictionary<string, Services.Help.IContextHelpProvider> _contextHelpProviderCache = new Dictionary<string, Services.Help.IContextHelpProvider>();
        static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lookup order is the provider cache, then the registered path, then the config file. Read
        /// gets no harvester because the MarkdownContextHelp constructor does the harvesting. A
        /// missing provider name or "markdig" (ignoring case) is accepted. Failures are not cached,
        /// so the next call reads the file again.
        /// </summary>
        public Services.Help.IContextHelpProvider GetContextHelpProvider(string key) {

            if( _contextHelpProviderCache.TryGetValue(key, out Services.Help.IContextHelpProvider provider))
                return provider;

            string path = GetContextHelpSourcePath(key);
            if (path == null)
                return null;

            ContextHelpConfig config = ContextHelpConfig.Read(path);
            if( config != null) {
                if (config.Provider == null || string.Equals(config.Provider, "markdig", StringComparison.InvariantCultureIgnoreCase)) {
                    provider = new MarkdownContextHelp(config);
                    _contextHelpProviderCache.Add(key, provider);
                    return provider;
                }
                else {
                    Log.Error("Context help provider '{0}' is not supported", config.Provider);
                }
            }
            else {
                Log.Error("Failed to parse config file");
            }
            return null;
        }

        private Services.Help.IHelpProvider FindProvider(object obj)
        {
            return FindProviders(obj).FirstOrDefault();
        }

        /// <summary>
        /// Asks every imported provider, in import order, and collects those that claim the object.
        /// </summary>
        private List<Services.Help.IHelpProvider> FindProviders(object obj) {

            var providers = new List<Services.Help.IHelpProvider>();

            Log.Debug("Searching providers for help on object of type {0}", obj.GetType());

            foreach (var hp in _helpProviders) {
                if (hp.IsHelpAvailableForObject(obj)) {
                    Log.Debug("Help provider found: {0}, Priority={1}", hp.Name, hp.Priority);
                    providers.Add(hp);
                }
            }

            if (providers.Count == 0) {
                Log.Debug("Help: No help provider found.");
                return providers;
            }

            // Only a single match is cached, and only when that provider declares the type
            // cacheable. With several matches, the choice is made by priority on every call.
            if (providers.Count == 1) {
                var provider = providers[0];
                if (provider.IsCacheable(obj.GetType())) {
                    this.CacheProvider(obj.GetType(), provider);
                }
            }
            else { // provider.Count > 1
                // Sorts in ascending order, so the lowest Priority value comes first. For example,
                // priorities 5 and 1 put the provider with 1 first, and FindProvider returns it.
                providers.Sort((x, y) => x.Priority - y.Priority);
            }

            return providers;
        }

        #region Register View with Framework

        /// <summary>
        /// Displays the help panel in the currently active Workspace.
        /// </summary>
        private void ShowHelpPanelInWorkspace()
        {
            // The ?. only guards against a missing workspace manager. The help tool window is
            // activated by its id in the active workspace.
            _globalWorkspaceManager.Value?.ActiveWorkspace.ActivateToolWindow(HelpPanelId, false);
        }        

        #endregion

        #region Cache support

        private bool CheckCache(object obj)
        {
            return _providerCache.ContainsKey(obj.GetType());
        }

        private Services.Help.IHelpProvider GetCachedProvider(Type type)
        {
            if (_providerCache.ContainsKey(type))
                return _providerCache[type];

            return null;
        }

        private void CacheProvider(Type type, Services.Help.IHelpProvider provider)
        {
            if (!_providerCache.ContainsKey(type))
                _providerCache.Add(type, provider);
        }

        private void RemoveCachedProvider(Type type)
        {
            if (_providerCache.ContainsKey(type))
                _providerCache.Remove(type);
        }

        #endregion
    }
}
