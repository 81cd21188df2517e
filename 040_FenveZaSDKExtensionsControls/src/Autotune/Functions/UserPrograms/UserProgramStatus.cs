namespace FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms
{
    using System.ComponentModel;
    using Connect.Extensions;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using GuidedSetup;

    /// <summary>
    /// The onboard user program of a drive, seen through its enable (11.47) and status (11.48)
    /// parameters, as the setup's drive proxies read them. Stop clears the enable; Start sets it.
    /// </summary>
    internal sealed class UserProgramStatus : BindableBase, IUserProgramStatus
    {
        private readonly IParameter _enableParameter;
        private readonly IParameter _statusParameter;

        public UserProgramStatus(IConnectDevice device, int slotNumber, IParameter enableParameter, IParameter statusParameter)
        {
            Device = device;
            SlotNumber = slotNumber;
            _enableParameter = enableParameter;
            _statusParameter = statusParameter;
            PropertyChangedEventManager.AddHandler(_statusParameter, StatusParameterOnPropertyChanged, nameof(IParameter.Value));
            PropertyChangedEventManager.AddHandler(_enableParameter, StatusParameterOnPropertyChanged, nameof(IParameter.Value));
        }

        public IConnectDevice Device { get; }

        public string Caption => _statusParameter.Caption;

        public int SlotNumber { get; }

        /// <summary>
        /// A program counts as present while it is enabled or reports a status.
        /// </summary>
        public bool HasUserProgram => _enableParameter.GetValue().AsInt != 0 || Status != 0;

        public bool IsStoppable => _enableParameter.GetValue().AsInt != 0;

        public int Status => _statusParameter.GetValue().AsInt;

        public bool Start() => PValue.IsValueStatusOk(_enableParameter.SetValue(new PValue(1)));

        public bool Stop() => PValue.IsValueStatusOk(_enableParameter.SetValue(new PValue(0)));

        private void StatusParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(HasUserProgram));
            RaisePropertyChanged(nameof(IsStoppable));
        }
    }
}
