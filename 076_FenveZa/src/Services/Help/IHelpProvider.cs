using System;

namespace FenveZa.Services.Help {
    /// <summary>
    /// Shows help for the objects (or uris of its scheme) it knows; the help service picks the
    /// provider with the lowest Priority among those that have help for an object.
    /// </summary>
    public interface IHelpProvider {

        string Name { get; }

        bool IsHelpAvailableForObject(object obj);

        bool ShowHelp(object obj);

        /// <summary>
        /// True when the provider found for one object of the type may be reused for the type.
        /// </summary>
        bool IsCacheable(Type type);

        int Priority { get; }

        /// <summary>
        /// Scheme of the help uris the provider shows; null for none.
        /// </summary>
        string UriScheme { get; }
    }
}
