using System.ComponentModel.Composition;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Assigners;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels
{
    /// <summary>
    /// The Autotune tool's main view model: holds the tool configuration, its parameter factory, the drive's
    /// sequencer flags and the commands and tools the pages link to.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.Autotune")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : DriveViewCommon.Main.ViewModels.LiveMainViewModel
    {
        internal ToolConfig Config { get; private set; }

        internal ParameterFactory ParameterFactory { get; private set; }

        internal SequencerViewModel Sequencer { get; private set; }

        internal CommandAssigner CommandAssigner { get; private set; }

        internal ToolAssigner ToolAssigner { get; private set; }

        /// <summary>
        /// The factory comes first: it clears ViewParameters and the others create their parameters through it.
        /// </summary>
        protected override void InitialiseMain()
        {
            ParameterFactory = new ParameterFactory(this);
            Config = new ToolConfig();
            Config.Initialise(this);
            Sequencer = new SequencerViewModel(this);
            CommandAssigner = new CommandAssigner();
            ToolAssigner = new ToolAssigner(AssociatedObject);
        }
    }
}
