/*
 * Bindable message for the deploy dialog, made of a severity and text, with change notification on
 * each property. Static factories choose the type: Progress for connecting and deploying, Success
 * for a finished deploy, and Error for the rest. Each factory fills a localized format string.
 * Text and Description can be set only inside the class, and the constructor sets Text and
 * NotificationType but leaves Description null.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.UI
{
    using System.Net;
    using Common.Utils.MVVM.ViewModels;
    using Connection;
    using Strings;

    public class Notification : ViewModelBase
    {
        private string _text;
        private string _description;
        private NotificationType _notificationType;

        public string Text
        {
            get { return _text; }
            private set
            {
                // An equal value is ignored, so no change event fires.
                if (_text == value)
                    return;

                _text = value;
                RaisePropertyChanged("Text");
            }
        }

        public string Description
        {
            get { return _description; }
            private set
            {
                if (_description == value)
                    return;

                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public NotificationType NotificationType
        {
            get { return _notificationType; }
            set
            {
                if (_notificationType == value)
                    return;

                _notificationType = value;
                RaisePropertyChanged("NotificationType");
            }
        }

        public Notification(NotificationType type, string text)
        {
            // Both values go through the setters, so the usual change events fire during
            // construction.
            Text = text;
            NotificationType = type;
        }

        /// <summary>
        /// The view model passes the file's full path here.
        /// </summary>
        internal static Notification FileNotExist(string fileName) =>
            new Notification(NotificationType.Error, string.Format(SR.Notification_FileNotExist, fileName));

        internal static Notification InvalidFile(string fileName) =>
            new Notification(NotificationType.Error, string.Format(SR.Notification_InvalidFile, fileName));

        /// <summary>
        /// Format arguments: {0} is the address and {1} is the device name from resources.
        /// </summary>
        internal static Notification IncorrectDevice(IPAddress address) =>
            new Notification(NotificationType.Error,
                string.Format(SR.Notification_IncorrectDevice, address, Strings.SR.IO210BC_Name));

        internal static Notification Timeout(IPAddress address) =>
            new Notification(NotificationType.Error, string.Format(SR.Notification_Timeout, address));

        /// <summary>
        /// The FileStatus is formatted by its default string conversion.
        /// </summary>
        internal static Notification GenericTransferError(FileStatus fileStatus) =>
            new Notification(NotificationType.Error,
                string.Format(SR.Notification_GenericFileTransferError, fileStatus));

        internal static Notification AttemptConnection(IPAddress address) =>
            new Notification(NotificationType.Progress, string.Format(SR.Notification_AttemptConnection, address));

        /// <summary>
        /// The file name comes first and the address second, so the resource's {0} is the file and
        /// {1} is the address.
        /// </summary>
        internal static Notification DeployingFile(IPAddress address, string fileName) =>
            new Notification(NotificationType.Progress,
                string.Format(SR.Notification_DeployingFile, fileName, address));

        /// <summary>
        /// Uses the same argument order as DeployingFile.
        /// </summary>
        internal static Notification DeploySuccessful(IPAddress address, string fileName) =>
            new Notification(NotificationType.Success,
                string.Format(SR.Notification_DeploySuccessful, fileName, address));
    }
}
