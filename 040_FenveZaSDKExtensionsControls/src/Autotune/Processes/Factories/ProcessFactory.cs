/*
 * Picks which autotune process drives the connected device and republishes it through the Process
 * property so bindings see the change. The Unidrive process is asked first and the Olympian
 * process second, and the first that reports IsApplicable is initialised and kept. If neither
 * applies, Process becomes null. The selection runs once from the constructor and again on each
 * change to the device's Mode property.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Processes.Factories
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Connect.Extensions;

    using GuidedSetup;

    internal class ProcessFactory : BindableBase, IProcessFactory
    {
        #region Fields

        private readonly IConnectViewHost3 _connectViewHost;
        private readonly ISettingsProvider _settingsProvider;

        private IProcess _process;

        #endregion Fields

        #region Constructors

        public ProcessFactory(IConnectViewHost3 connectViewHost, ISettingsProvider settingsProvider)
        {
            this._connectViewHost = connectViewHost;
            this._settingsProvider = settingsProvider;

            // Registered before Initialise runs. The handler ignores every property name except
            // Mode, and each Mode change builds two fresh candidate processes.
            PropertyChangedEventManager.AddHandler(this._connectViewHost.Device, this.DevicePropertyChangedHandler, String.Empty);

            this.Initialise();
        }

        #endregion Constructors

        #region Properties

        public IProcess Process
        {
            get { return this._process; }
            private set { this.SetProperty(ref this._process, value, nameof(this.Process)); }
        }

        #endregion Properties

        #region Methods

        private void Initialise()
        {
            var processes = new List<IProcess>
                                {
                                    new UnidriveProcess(this._connectViewHost, this._settingsProvider),
                                    new OlympianProcess(this._connectViewHost, this._settingsProvider)
                                };
            // Order matters: if both candidates claimed a device, the Unidrive process would win.
            var process = processes.FirstOrDefault(p => p.IsApplicable);

            // Only the chosen process is initialised; a rejected candidate never builds its runner
            // or steps.
            process?.Initialise();

            // A null result is stored too, so a device that stops matching any process clears the
            // previous one.
            this.Process = process;
        }

        #endregion Methods

        #region Private Methods

        private void DevicePropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Connect.Extensions.IConnectDevice.Mode))
            {
                this.Initialise();
            }
        }

        #endregion Private Methods
    }
}
