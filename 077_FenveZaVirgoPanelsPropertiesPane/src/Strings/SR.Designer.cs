using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Panels.PropertiesPanel.Strings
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

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.Panels.PropertiesPanel.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to Network name.
        /// </summary>
        internal static string AdditionInfo_NetworkName
        {
            get { return ResourceManager.GetString("AdditionInfo_NetworkName", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Properties.
        /// </summary>
        internal static string DevicePropertiesPanelTitleUnknown
        {
            get { return ResourceManager.GetString("DevicePropertiesPanelTitleUnknown", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Drive Properties.
        /// </summary>
        internal static string DrivePropertiesPanelTitle
        {
            get { return ResourceManager.GetString("DrivePropertiesPanelTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to No parameter selected.
        /// </summary>
        internal static string NoParameterCaption
        {
            get { return ResourceManager.GetString("NoParameterCaption", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Properties.
        /// </summary>
        internal static string OpenPropertiesPanelText
        {
            get { return ResourceManager.GetString("OpenPropertiesPanelText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Option Module Properties.
        /// </summary>
        internal static string OptionPropertiesPanelTitle
        {
            get { return ResourceManager.GetString("OptionPropertiesPanelTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Properties.
        /// </summary>
        internal static string PropertiesPanelHeader
        {
            get { return ResourceManager.GetString("PropertiesPanelHeader", resourceCulture); }
        }
    }
}
