using System;
using System.Linq;
using System.Reflection;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Marks an assembly as a Connect extension: its id, name and the extension API version it
    /// was written for. The host loads only assemblies that carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class ConnectExtensionAttribute : Attribute
    {
        public ConnectExtensionAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; }

        public string ExtensionName { get; set; }

        public int ApiVersion { get; set; }

        /// <summary>
        /// The attribute of the assembly; null when it is not an extension.
        /// </summary>
        public static ConnectExtensionAttribute FromAssembly(Assembly assembly)
        {
            return assembly?.GetCustomAttributes(typeof(ConnectExtensionAttribute), false)
                .OfType<ConnectExtensionAttribute>().FirstOrDefault();
        }
    }

    /// <summary>
    /// Limits an extension to versions of one host application, or blocks it there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ConnectExtensionHostConstraintAttribute : Attribute
    {
        public ConnectExtensionHostConstraintAttribute(string appName)
        {
            AppName = appName;
        }

        /// <summary>
        /// Internal application name the constraint is for.
        /// </summary>
        public string AppName { get; }

        public bool Blocked { get; set; }

        /// <summary>
        /// Lowest host version ("major.minor[.build[.revision]]"); null or empty = none.
        /// </summary>
        public string MinVersion { get; set; }

        /// <summary>
        /// Highest host version; null or empty = none.
        /// </summary>
        public string MaxVersion { get; set; }

        /// <summary>
        /// The constraint of the assembly for the application (name compared ignoring case); null
        /// when there is none.
        /// </summary>
        public static ConnectExtensionHostConstraintAttribute FromAssembly(Assembly assembly, string appName)
        {
            return assembly?.GetCustomAttributes(typeof(ConnectExtensionHostConstraintAttribute), false)
                .OfType<ConnectExtensionHostConstraintAttribute>()
                .FirstOrDefault(a => string.Equals(a.AppName, appName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
