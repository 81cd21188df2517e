using System;

namespace ConnectExtensions.Tests
{
    /// <summary>
    /// WPF registers the pack: scheme on Windows; under Mono the tests do it before building pack URIs.
    /// </summary>
    internal static class PackScheme
    {
        internal static void Register()
        {
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
        }
    }
}
