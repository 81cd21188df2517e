/*
 * Gathers every exported device feature through composition, initialises each one and registers
 * its commands once imports are satisfied, then forwards device creation and loading events to
 * every feature. The command manager is resolved lazily, and only when Initialise runs. A feature
 * whose Initialise throws anything other than NotImplementedException stops initialisation of the
 * features after it.
 */
using FenveZa.Common;
using FenveZa.Devices;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Services.Devices.DeviceManager
{
    [Export(typeof(IDeviceFeatureManager))]
    public class DeviceFeatureManager : IDeviceFeatureManager, IPartImportsSatisfiedNotification
    {
        #region Fields
        [ImportMany(typeof(IDeviceFeature))]
        private System.Collections.Generic.IEnumerable<IDeviceFeature> _Features;
        [Import]
        private System.Lazy<FenveZa.ActivityShell.Commands.ICommandManager> _CommandManager;
        #endregion

        #region Properties
        public System.Collections.Generic.IEnumerable<IDeviceFeature> Features
        {
            get { return _Features; }
        }
        #endregion Properties

        #region Methods
        public void Initialise()
        {
            // Reading Value here resolves the lazy import before any feature is initialised.
            ActivityShell.Commands.ICommandManager cm = _CommandManager.Value;
            foreach (IDeviceFeature f in _Features)
            {
                // The base implementation of Initialise does nothing and
                // should not prevent validly initialised features from being
                // provided.
                // Pass the exception on only if it's NOT NotImplementedException
                try
                {
                    f.Initialise();
                }
                catch (System.NotImplementedException)
                {
                }
                catch (System.Exception)
                {
                    throw;
                }
                    // Special processing for features that have implemented
                    // Feature commands
                    ActivityShell.Commands.CommandCollection fc = f.FeatureCommands;
                // A feature with no commands yields null, which is skipped rather than passed to
                // AddRange.
                if(fc != null)
                {
                    cm.AddRange(fc);
                }
            }
        }

        public void OnDeviceCreation(FenveZa.Devices.IDevice device)
        {
            foreach (IDeviceFeature f in _Features)
            {
                // Features see the device in the collection's enumeration order; an exception from
                // one feature skips the rest.
                f.OnDeviceCreation(device);
            }
        }

        public void OnDeviceLoading(FenveZa.Devices.IDevice device)
        {
            foreach(IDeviceFeature f in _Features)
            {
                f.OnDeviceLoading(device);
            }
        }
        #endregion Methods
        #region Interfaces
        /// <summary>
        /// Composition calls this after both imports are set, which Initialise depends on.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.Initialise();
        }
        #endregion Interfaces
    }
}
