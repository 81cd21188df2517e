namespace FenveZa.Virgo.Project.Drives.Management
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using FenveZa.Devices;
    using FenveZa.Virgo.ProjectActivity.Drives.Management;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    using Strings;
    using FenveZa.Services.Print;
    using FenveZa.Services.Devices.Parameters;

    /// <summary>
    /// Defines the print header creation procedures for the application. 
    /// </summary>
    [Export(typeof(IPrintHeaderFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintHeaderFactory : IPrintHeaderFactory
    {
        /// <summary>
        /// The CommsAddressDescriber object.
        /// </summary>
        [Import]
        private Lazy<ICommsAddressDescriber> _commsAddressDescriber;

        /// <summary>
        /// The project manager.
        /// </summary>
        [Import]
        private Lazy<IProjectManager> _projectManager;

        /// <summary>
        /// Creates an instance of <see cref="DrivePrintHeaderSettings"/> for use in the print header.
        /// </summary>
        /// <param name="device">The device that may be used to extract information.</param>
        /// <returns>An instance of <see cref="DrivePrintHeaderSettings"/> created from the device provided.</returns>
        public DrivePrintHeaderSettings CreateDrivePrintHeader(IDevice device)
        {
            // Project properties are built anew on each call, so a header reflects the project
            // current at print time.
            Dictionary<string, string> projectProperties = CreateProjectProperties();
            string commsAddress = _commsAddressDescriber.Value.GetCommsAddressDescription(device);
            // The comms address is described before the settings are built; an empty string
            // results when the device has no connection settings or file address.
            return new DrivePrintHeaderSettings(device, commsAddress, projectProperties);
        }

        /// <summary>
        /// Creates an instance of <see cref="FilePrintHeaderSettings"/> for use in the print header.
        /// </summary>
        /// <param name="parameterFile">The parameter file that may be used to extract information.</param>
        /// <returns>An instance of <see cref="FilePrintHeaderSettings"/> created from the file provided.</returns>
        public FilePrintHeaderSettings CreateFilePrintHeader(IExtendedParameterFile parameterFile)
        {
            Dictionary<string, string> projectProperties = CreateProjectProperties();
            return new FilePrintHeaderSettings(parameterFile, projectProperties);
        }

        private Dictionary<string, string> CreateProjectProperties()
        {
            var projectProperties = new Dictionary<string, string>();
            // With no project open the dictionary stays empty, and the header carries no project
            // name or notes.
            if (_projectManager.Value != null 
                && _projectManager.Value.CurrentProject != null)
            {
                // Add throws on a duplicate key, so the name and notes labels must be different
                // strings.
                projectProperties.Add(SR.ProjectNamePrintLabel, _projectManager.Value.CurrentProject.Name);
                projectProperties.Add(SR.ProjectNotesPrintLabel, _projectManager.Value.CurrentProject.Notes);
            }

            return projectProperties;
        }
    }
}
