/*
 * Abstract view-model base for a control-loop gain tied to one profile part, holding a caption,
 * proportional and integral gain parameters and a visibility flag for the view. Subclasses fill
 * the two gain parameters in Initialise from a ParameterFactory, and they are null until then.
 * Part and caption are fixed at construction, while visibility can only be changed from inside the
 * assembly.
 */
using System.Linq.Expressions;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Gains
{
    public abstract class LoopGain : ViewModelBase
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ProfilePart _profilePart;
        private readonly string _caption;

        private bool _isVisible;

        #endregion Fields

        #region Constructors

        protected LoopGain(ProfilePart profilePart, string caption) 
        {
            // The caption is checked through Requires.NotNullOrEmpty before any field is assigned.
            Requires.NotNullOrEmpty(caption, "caption");
            _profilePart = profilePart;
            _caption = caption;
        }

        #endregion Constructors

        #region Properties

        public ProfilePart ProfilePart
        {
            get
            {
                return _profilePart;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        public ICachedToolParameter ProportionalGainParameter { get; protected set; }

        public ICachedToolParameter IntegralGainParameter { get; protected set; }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            internal set
            {
                // The trace log and change notification happen only on a real change, so assigning
                // the current value again does nothing.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    Logger.Trace("Changing {0} {1} visibility to {2}", ProfilePart, this.GetType().Name, value );
                    RaisePropertyChanged(() => IsVisible);    
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each subclass chooses its own parameter names here, and the profile part decides which
        /// names are built.
        /// </summary>
        internal abstract void Initialise(ParameterFactory parameterFactory);
    
        #endregion Methods
    }
}
