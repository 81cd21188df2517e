namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.ViewModels
{
    using ActivityShell.Commands;
    using FenveZa.Common.Utils.General;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using Main.ViewModels;

    /// <summary>
    /// Defines a view-model for the parameter saving interface.
    /// </summary>
    internal class ParameterSaverViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSaverViewModel"/> class.
        /// </summary>
        /// <param name="subtitle">The subtitle.</param>
        public ParameterSaverViewModel(string subtitle)
        {
            // A null or empty subtitle is rejected at construction, so Subtitle is never empty
            // afterwards.
            Requires.NotNullOrEmpty(subtitle, "subtitle");

            this.Subtitle = subtitle;
        }

        /// <summary>
        /// Gets the save to NV ram command.
        /// </summary>
        /// <value>
        /// The save to NV ram command.
        /// </value>
        public Command NvSaveCommand { get; private set; }

        /// <summary>
        /// Gets the view subtitle.
        /// </summary>
        /// <value>
        /// The view subtitle.
        /// </value>
        public string Subtitle { get; private set; }

        /// <summary>
        /// Initialises this view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // Copies whatever the command assigner found. It stays null if no NVRamSaveCommand was
            // available, and it is null until Initialise is called.
            this.NvSaveCommand = mainViewModel.CommandAssigner.NvSaveCommand;
        }
    }
}
