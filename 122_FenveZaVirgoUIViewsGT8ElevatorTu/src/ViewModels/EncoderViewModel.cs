/*
 * Exposes the P1FeedbackFilter parameter created by Initialise and derives the encoder section's
 * visibility from that parameter's Visible flag.
 */
#region Using

using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;

using NLog;

#endregion

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels
{
    public class EncoderViewModel : ViewModelBase
    {
        #region Properties

        #region P1FeedbackFilterParameter
        public ICachedToolParameter P1FeedbackFilterParameter { get; private set; }
        #endregion P1FeedbackFilterParameter

        /// <summary>
        /// Reads straight through to the parameter, so reading it before Initialise has assigned
        /// P1FeedbackFilterParameter dereferences null.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return P1FeedbackFilterParameter.Visible;
            }
        }

        #endregion Properties

        #region Methods

        internal void Initialise(ParameterFactory parameterFactory)
        {
            Logger.Info("Initialising encoder");

            P1FeedbackFilterParameter = parameterFactory.CreateParameter("P1FeedbackFilter");
            
            Logger.Info("Initialised encoder");
        }

        /// <summary>
        /// The drive mode argument is not used. Raising the notification only makes bindings
        /// re-read IsVisible, which picks up whatever Visible the parameter now reports.
        /// </summary>
        internal void ChangeMode(IMode driveMode)
        {
            RaisePropertyChanged(() => IsVisible);
        }

        #endregion Methods

        #region Fields
        
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields
    }
}
