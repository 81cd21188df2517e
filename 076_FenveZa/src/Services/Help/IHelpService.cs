/*
 * Contract for the help service: finding help providers for an object or by name, showing help for
 * an object or a URI, and registering and resolving context help sources and their providers by
 * key.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Services.Help {
    public interface IHelpService {

        bool IsHelpAvailableForObject(object obj);

        bool ShowHelp(object obj, bool bringIntoView = false);

        bool ShowHelp(Uri uri, Object context, bool bringIntoView = false);

        IHelpProvider GetHelpProvider(object obj, object context = null);

        IEnumerable<IHelpProvider> GetHelpProviders(object obj);

        IHelpProvider GetNamedHelpProvider(string helpProviderId);

        void RegisterContextHelpSource(string sourceKey, string path);

        string GetContextHelpSourcePath(string key);

        IContextHelpProvider GetContextHelpProvider(string key);
    }
}
