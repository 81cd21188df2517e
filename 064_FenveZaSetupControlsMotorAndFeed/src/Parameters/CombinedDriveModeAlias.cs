using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// The names of several drive modes together (each name once, in mode order), for a drive whose current
    /// mode is none of the modes it offers.
    /// </summary>
    public class CombinedDriveModeAlias : DriveModeAlias
    {
        private readonly List<DriveModeAlias> _aliases;

        public CombinedDriveModeAlias(IEnumerable<DriveModes> modes) : base(DriveModes.None)
        {
            _aliases = modes.Distinct().Select(m => new DriveModeAlias(m)).ToList();
        }

        public override IEnumerable<DriveModes> Modes => _aliases.Select(a => a.Mode);

        public override List<string> GetSummaryParameters() => _aliases.SelectMany(a => a.GetSummaryParameters()).Distinct().ToList();

        public override List<string> GetAutotuneParameters() => _aliases.SelectMany(a => a.GetAutotuneParameters()).Distinct().ToList();

        public override List<string> GetAdvancedParameters() => _aliases.SelectMany(a => a.GetAdvancedParameters()).Distinct().ToList();
    }
}
