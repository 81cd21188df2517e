namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Strings
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class SR
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal SR()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager(
                "FenveZa.Virgo.Drive.RTMoEBusCoupler.Strings.SR", typeof(SR).Assembly));

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        internal static string BrowseDialog_Title => Lookup("BrowseDialog_Title");

        internal static string DeploySMLFileCommand_Text => Lookup("DeploySMLFileCommand_Text");

        internal static string DeploySMLFileCommand_ToolTip => Lookup("DeploySMLFileCommand_ToolTip");

        internal static string IO210BC_Name => Lookup("IO210BC_Name");

        internal static string Notification_AttemptConnection => Lookup("Notification_AttemptConnection");

        internal static string Notification_DeployingFile => Lookup("Notification_DeployingFile");

        internal static string Notification_DeploySuccessful => Lookup("Notification_DeploySuccessful");

        internal static string Notification_FileNotExist => Lookup("Notification_FileNotExist");

        internal static string Notification_GenericFileTransferError => Lookup("Notification_GenericFileTransferError");

        internal static string Notification_IncorrectDevice => Lookup("Notification_IncorrectDevice");

        internal static string Notification_InvalidFile => Lookup("Notification_InvalidFile");

        internal static string Notification_Timeout => Lookup("Notification_Timeout");

        internal static string Window_Title => Lookup("Window_Title");

        private static string Lookup(string name) => ResourceManager.GetString(name, resourceCulture);
    }
}
