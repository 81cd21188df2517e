/*
 * Holds an editable Name for one discovered drive. The constructor seeds it from the drive's
 * DriveName, or from an empty string when a null drive is passed.
 */
using System.ComponentModel.Composition;
using FenveZa.Comms.UI.Strings;
using FenveZa.Core;
using FenveZa.Services.Discovery;

namespace FenveZa.Comms.UI.ViewModels {
    class NameDriveViewModel {

        private readonly IDiscoveredAndMonitoredDrive _drive;


        public NameDriveViewModel(IDiscoveredAndMonitoredDrive discoveredDrive) {          
            _drive = discoveredDrive;
            if(_drive != null) {
                Name = _drive.DriveName;
            } else {
                Name = "";
            }
        }

        public string Name { get; set; }

        public void SaveName() {
        }

    }
}
