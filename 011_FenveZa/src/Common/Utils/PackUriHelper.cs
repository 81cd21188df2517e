using System;
using System.Reflection;

namespace FenveZa.Common.Utils
{
    /// <summary>
    /// A helper class to create pack URIs in a partial-ish trust environment (pack URIs are banned).
    /// </summary>
    public static class PackUriHelper
    {
        /// <summary>
        /// GetCallingAssembly resolves to whichever assembly calls this method, so the resource
        /// must live in that assembly.
        /// </summary>
        public static Uri CreateAssemblyRelativeUri(string localResource)
        {
            string assemblyName = Assembly.GetCallingAssembly().GetName().Name;
            return new Uri(string.Format("pack://application:,,,/{0};component/{1}", assemblyName, localResource));
        }
    }
}
