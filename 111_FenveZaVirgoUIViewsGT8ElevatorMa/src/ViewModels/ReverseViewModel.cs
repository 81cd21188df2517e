/*
 * Holds the two reversal parameters, the output phase sequence and the feedback reversal. Both
 * stay null until Initialise creates them from the parameter factory; apart from logging, nothing
 * else happens here.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    public class ReverseViewModel : Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public ICachedToolParameter ReverseOutputPhaseSequenceParameter { get; private set; }
        public ICachedToolParameter P1FeedbackReverseParameter { get; private set; }

        internal void Initialise( ParameterFactory parameterFactory )
        {
            Logger.Info( "Initialising reverse parameters" );
            // Each name is passed unchanged to the factory, so it must match a parameter the
            // factory can create.
            ReverseOutputPhaseSequenceParameter = parameterFactory.CreateParameter( "ReverseOutputPhaseSequence" );
            P1FeedbackReverseParameter = parameterFactory.CreateParameter("P1FeedbackReverse");
            

            Logger.Info( "Initialised reverse parameters" );
        }
    }
}
