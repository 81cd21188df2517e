using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters {
    /// <summary>
    /// Parameter used within the view
    /// </summary>
    public class MachineParameter : CachedToolParameter
    {
        //---------------------------------------------------------------------
        public MachineParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }

    } //end class
}
