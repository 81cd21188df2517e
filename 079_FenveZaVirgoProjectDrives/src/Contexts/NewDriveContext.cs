/*
 * Carries the inputs for creating a new drive: the target project, its name, connection settings,
 * device configuration and classifiers keyed by integer.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;

namespace FenveZa.Virgo.Project.Drives.Contexts
{
    public class NewDriveContext
    {
        public NewDriveContext()
        {
            Options = new Dictionary<int, IClassifier>();
        }

        public IProject Project { get; set; }

        public string Name { get; set; }

        public ConnectionSettings ConnectionSettings { get; set; }

        public IDeviceConfiguration Configuration { get; set; }

        /// <summary>
        /// Created once in the constructor and has no setter, so callers fill this same dictionary.
        /// </summary>
        public Dictionary<int, IClassifier> Options { get; }
    }
}
