using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.ProjectActivity.Strings
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class SR
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal SR()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.ProjectActivity.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all resource lookups using this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DriveNotPairedMessage
        {
            get { return ResourceManager.GetString("DriveNotPairedMessage", resourceCulture); }
        }

        internal static string DriveNotPairedTitle
        {
            get { return ResourceManager.GetString("DriveNotPairedTitle", resourceCulture); }
        }

        internal static string MessageStringBuilder_DownloadNoErrors
        {
            get { return ResourceManager.GetString("MessageStringBuilder_DownloadNoErrors", resourceCulture); }
        }

        internal static string MessageStringBuilder_Title_Error
        {
            get { return ResourceManager.GetString("MessageStringBuilder_Title_Error", resourceCulture); }
        }

        internal static string MessageStringBuilder_Title_Success
        {
            get { return ResourceManager.GetString("MessageStringBuilder_Title_Success", resourceCulture); }
        }

        internal static string MessageStringBuilder_UploadNoErrors
        {
            get { return ResourceManager.GetString("MessageStringBuilder_UploadNoErrors", resourceCulture); }
        }

        internal static string NoCTScopeInstalled
        {
            get { return ResourceManager.GetString("NoCTScopeInstalled", resourceCulture); }
        }

        internal static string ToolGroup_Deploy
        {
            get { return ResourceManager.GetString("ToolGroup_Deploy", resourceCulture); }
        }
    }
}
