using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Project.Slots.Strings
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
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.Slots.Strings.SR", typeof(SR).Assembly);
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
        /// Looks up a localized string similar to Remove Option Module.
        /// </summary>
        internal static string RemoveOptionModuleCommandText
        {
            get { return ResourceManager.GetString("RemoveOptionModuleCommandText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Remove the option module from this slot.
        /// </summary>
        internal static string RemoveOptionModuleCommandToolTip
        {
            get { return ResourceManager.GetString("RemoveOptionModuleCommandToolTip", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The option module and its files in the project will be removed. Continue?.
        /// </summary>
        internal static string RemoveOptionModuleConfirmation
        {
            get { return ResourceManager.GetString("RemoveOptionModuleConfirmation", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Remove Option Module.
        /// </summary>
        internal static string RemoveOptionModuleConfirmation_Title
        {
            get { return ResourceManager.GetString("RemoveOptionModuleConfirmation_Title", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The option module could not be removed..
        /// </summary>
        internal static string RemoveOptionModuleFailed
        {
            get { return ResourceManager.GetString("RemoveOptionModuleFailed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Slot {0}.
        /// </summary>
        internal static string SlotNumberFormat
        {
            get { return ResourceManager.GetString("SlotNumberFormat", resourceCulture); }
        }
    }
}
