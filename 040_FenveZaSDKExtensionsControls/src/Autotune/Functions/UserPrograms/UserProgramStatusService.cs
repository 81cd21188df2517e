namespace FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms
{
    using System.Collections.Generic;
    using Connect.Extensions;
    using GuidedSetup;

    /// <summary>
    /// The user programs of the host's device: the drive's onboard program, when the drive has its
    /// enable and status parameters.
    /// </summary>
    internal sealed class UserProgramStatusService : BindableBase, IUserProgramStatusService
    {
        private readonly List<IUserProgramStatus> _userPrograms = new List<IUserProgramStatus>();

        public UserProgramStatusService(IConnectViewHost3 connectViewHost)
        {
            var enable = connectViewHost.MonitoredParameters.Parameter(11, 47);
            var status = connectViewHost.MonitoredParameters.Parameter(11, 48);
            if (enable != null && status != null)
            {
                _userPrograms.Add(new UserProgramStatus(connectViewHost.Device, 0, enable, status));
            }
        }

        public IEnumerable<IUserProgramStatus> UserPrograms => _userPrograms;
    }
}
