/*
 * Exposes the two brake timing parameters, the release delay and the apply delay. Both properties
 * stay null until Initialise builds them by name from the shared parameter factory.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    public class BrakeControlViewModel : Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        public ICachedToolParameter ReleaseDelayParameter { get; private set; }

        public ICachedToolParameter ApplyDelayParameter { get; private set; }

        internal void Initialise( ParameterFactory parameterFactory )
        {
            Logger.Info( "Initialising brake control" );
            // The parameter name is looked up exactly as spelled here, so it must match a name the
            // factory can create.
            ReleaseDelayParameter = parameterFactory.CreateParameter( "Ex00BrakeControlRelaseDelay" );
            ApplyDelayParameter = parameterFactory.CreateParameter("Ex00BrakeControlApplyDelay");
            

            Logger.Info( "Initialised brake control" );
        }
    }
}
