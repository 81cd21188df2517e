/*
 * Backs the drive help view: when initialised, it takes the help address and the title from the
 * associated device. It then follows the device's configuration state to decide whether the
 * address is hidden. Initialise needs AssociatedObject to already be an IDevice, because it casts
 * it directly. CanSearch is set from outside by the view's search box handler.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using System.ComponentModel.Composition;


namespace FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewModels
{
    /// <summary>
    /// Registered under the same view id string that DriveHelpViewInfo returns, and NonShared gives
    /// each opened view its own instance.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.DriveHelpView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DriveHelpViewModel : DriveViewModelBase
    {
        private string _helpUrl;
        private bool hideHelpURL;
        private bool _canSearch;

        public string HelpUrl
        {
            get => _helpUrl;
            set
            {
                _helpUrl = value;
                RaisePropertyChanged(() => HelpUrl);
            }
        }

        public bool HideHelpURL
        {
            get => hideHelpURL;
            set
            {
                hideHelpURL = value;
                RaisePropertyChanged(() => HideHelpURL);
            }
        }

        public string OverrideTitle
        {
            get
            {
                // With a view text T and a device in slot 2, the result is "T (DeviceName)"; slot
                // 0 or a non-device object leaves T unchanged.
                string title = ViewInfo.Text;

                IDevice device = AssociatedObject as IDevice;
                if (device != null
                    && device.SlotNumber > 0)
                {
                    title += " (" + device.Classifier.DeviceName + ")";
                }

                return title;
            }
        }

        public bool CanSearch 
        { 
            get => _canSearch; 
            set
            {
                // Skips the notification when the value is unchanged, so every keystroke with text
                // does not raise CanSearch again.
                if (_canSearch == value)
                    return;
                _canSearch = value;
                RaisePropertyChanged("CanSearch");
            }
        }

        public override void Initialise()
        {
            base.Initialise();

            IDevice drive = (IDevice)AssociatedObject;

            //Initialize initial view states.
            HelpUrl = drive.ParameterReferenceGuide;
            // The title is computed once here, so a later change to the device's slot or name does
            // not update it.
            this.Title = OverrideTitle;

            //Listen to when the configuration changes to reflect in the view if the configuration is present or not.
            drive.ConfigurationStateChanged += drive_ConfigurationStateChanged;
        }

        private void drive_ConfigurationStateChanged(ConfigurationState state)
        {
            // The address is hidden only while the configuration is Present; any other state shows
            // it again.
            HideHelpURL = state == ConfigurationState.Present;
        }
    }
}
