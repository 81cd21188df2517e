using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace FenveZa.Core.OEM
{
    /// <summary>
    /// The OEM branding of the running program: names, folders and options read from the OEM
    /// ResourceDictionary that the host merges into the application resources at startup. A value
    /// the OEM does not set gives the default passed in (null for the names).
    /// </summary>
    public static class OEMInfo
    {
        public static string ApplicationName
        {
            get { return Get<string>(OEMKeys.ApplicationName, null); }
        }

        public static string InternalAppName
        {
            get { return Get(OEMKeys.InternalApplicationName, string.Empty); }
        }

        public static string CompanyName
        {
            get { return Get<string>(OEMKeys.CompanyName, null); }
        }

        public static string Copyright
        {
            get { return Get<string>(OEMKeys.Copyright, null); }
        }

        /// <summary>
        /// Folder name under the per-machine and per-user data folders; the company name when the
        /// OEM sets no folder name.
        /// </summary>
        public static string CompanyFolderName
        {
            get { return Get(OEMKeys.CompanyFolderName, CompanyName ?? string.Empty); }
        }

        /// <summary>
        /// Folder name under <see cref="CompanyFolderName"/>; the application name when the OEM
        /// sets no folder name.
        /// </summary>
        public static string ApplicationFolderName
        {
            get { return Get(OEMKeys.ApplicationFolderName, ApplicationName ?? string.Empty); }
        }

        /// <summary>
        /// Folder name for data shared with related applications (extensions); the application
        /// folder name when the OEM sets none.
        /// </summary>
        public static string CommonApplicationFolderName
        {
            get { return Get(OEMKeys.CommonApplicationFolderName, ApplicationFolderName); }
        }

        /// <summary>
        /// The drive product IDs this OEM supports, given as a list of numbers or as a
        /// comma-separated text (decimal or 0x hex); null when the OEM gives no list (all drives).
        /// </summary>
        public static IEnumerable<int> SupportedDriveProductIds
        {
            get
            {
                object value = Get(OEMKeys.SupportedDriveProductIds, null);
                if (value is IEnumerable<int> ids)
                {
                    return ids.ToList();
                }

                if (value is string text)
                {
                    return text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                               .Select(s => s.Trim())
                               .Select(s => s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                                   ? int.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                                   : int.Parse(s, CultureInfo.InvariantCulture))
                               .ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// The OEM value stored under <paramref name="key"/>, or <paramref name="defaultValue"/>.
        /// </summary>
        public static object Get(string key, object defaultValue)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return defaultValue;
            }

            object value = application.Dispatcher.CheckAccess()
                ? application.TryFindResource(key)
                : application.Dispatcher.Invoke(() => application.TryFindResource(key));
            return value ?? defaultValue;
        }

        /// <summary>
        /// The OEM value stored under <paramref name="key"/> when it is a <typeparamref name="T"/>,
        /// else <paramref name="defaultValue"/>.
        /// </summary>
        public static T Get<T>(string key, T defaultValue)
        {
            return Get(key, (object)defaultValue) is T value ? value : defaultValue;
        }
    }
}
