/*
 * Sets drive parameters to match the chosen Auto mode reference. It reads nine parameter handles
 * from the cached parameter repository and picks a timing value from the device's mode. One switch
 * then writes a fixed set of values for each reference type. Analog and Fixed differ only in the
 * reference selector (0 versus 3). BACnet matches Fixed except that the network protocol is 1.
 * ClosedLoopPID changes the input mode, the PID source and destination, the rates and the PID
 * enable. Only ClosedLoopPID writes the PID output lower limit.
 */
namespace RENLEZA.Aoi.Functions.HandOffAuto.H300
{
    using Enums.H300;
    using Fields.HandOffAuto.H300;
    using FenveZa.Connect.Extensions;
    using FenveZa.Parameters.Values;
    using Repositories;
    using ViewModels;

    /// <summary>
    /// Handoff Auto modes parameter adjustment functions.
    /// </summary>
    public class HandOffAutoFunctions : BindableBase, IHandOffAutoFunctions
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;

        private readonly IConnectDevice _connectDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="HandOffAutoFunctions" /> class.
        /// </summary>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="connectDevice">The connect device service.</param>
        public HandOffAutoFunctions(ICachedParameterRepository cachedParameterRepository, IConnectDevice connectDevice)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _connectDevice = connectDevice;
        }

        /// <summary>
        /// Handles changes in the Auto mode reference.
        /// </summary>
        /// <param name="autoModeReferenceType">The Auto mode reference.</param>
        public void SetParameterValuesOnAutoModeReferenceSelectionChanged(AutoModeReferenceType autoModeReferenceType)
        {
            // All handles are fetched before the switch, even though the lower-limit handle is
            // used by one case only.
            var parameterReferenceSelector = _cachedParameterRepository.Parameter(AutoModeReferenceField.ReferenceSelector);

            var parameterAnalogueInput1Mode = _cachedParameterRepository.Parameter(AutoModeReferenceField.AnalogueInput1Mode);

            var parameterPid1FbkSource = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1FbkSource);

            var parameterPid1Destination = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1Destination);

            var parameterAccelRate1 = _cachedParameterRepository.Parameter(AutoModeReferenceField.AccelRate1);

            var parameterDecelRate1 = _cachedParameterRepository.Parameter(AutoModeReferenceField.DecelRate1);

            var parameterNetworkProtocol = _cachedParameterRepository.Parameter(AutoModeReferenceField.NetworkProtocol);

            var parameterPid1Enable = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1Enable);

            var parameterPid1OutputLowerLimit = _cachedParameterRepository.Parameter(AutoModeReferenceField.Pid1OutputLowerLimit);

            // The result becomes the second argument of every accel/decel PValue. A device mode of
            // 1 gives PValue(20.0m, 1); any other mode, such as 2, gives PValue(20.0m, 3).
            var seconds = _connectDevice.Mode.Value == 1 ? 1 : 3;

            // A reference type with no case here falls through with no writes, so the drive keeps
            // its current values.
            switch (autoModeReferenceType)
            {
                case AutoModeReferenceType.AnalogReference:
                    parameterReferenceSelector.SetValue(0);

                    // Analog, Fixed and BACnet all write 6 here; only ClosedLoopPID writes 4.
                    parameterAnalogueInput1Mode.SetValue(6);

                    parameterPid1FbkSource.SetValue(0.000m);

                    parameterPid1Destination.SetValue(0.000m);

                    // Rates are assigned through Value with a PValue instead of SetValue, so the
                    // mode-dependent second argument travels with the number.
                    parameterAccelRate1.Value = new PValue(20.0m, seconds);

                    parameterDecelRate1.Value = new PValue(20.0m, seconds);

                    parameterNetworkProtocol.SetValue(0);

                    parameterPid1Enable.SetValue(0);
                    break;
                              
                case AutoModeReferenceType.FixedReference:
                    // The only difference from the Analog case is that the reference selector is 3
                    // instead of 0.
                    parameterReferenceSelector.SetValue(3);

                    parameterAnalogueInput1Mode.SetValue(6);

                    parameterPid1FbkSource.SetValue(0.000m);

                    parameterPid1Destination.SetValue(0.000m);

                    parameterAccelRate1.Value = new PValue(20.0m, seconds);

                    parameterDecelRate1.Value = new PValue(20.0m, seconds);

                    parameterNetworkProtocol.SetValue(0);

                    parameterPid1Enable.SetValue(0);
                    break;

                case AutoModeReferenceType.ClosedLoopPID:
                    parameterReferenceSelector.SetValue(3);

                    parameterAnalogueInput1Mode.SetValue(4);

                    // ClosedLoopPID is the only case that writes non-zero PID source and
                    // destination values; the other cases reset both to 0.000.
                    parameterPid1FbkSource.SetValue(7.001m);

                    parameterPid1Destination.SetValue(1.021m);

                    // The rates are 1.0 here against 20.0 in the other cases, still paired with
                    // the same mode-dependent value.
                    parameterAccelRate1.Value = new PValue(1.0m, seconds);

                    parameterDecelRate1.Value = new PValue(1.0m, seconds);

                    parameterNetworkProtocol.SetValue(0);

                    parameterPid1Enable.SetValue(1);

                    // No other case touches this parameter, so after switching away from
                    // ClosedLoopPID it keeps whatever value was last written.
                    parameterPid1OutputLowerLimit.SetValue(0.00m);

                    break;

                case AutoModeReferenceType.BACnet:
                    parameterReferenceSelector.SetValue(3);

                    parameterAnalogueInput1Mode.SetValue(6);

                    parameterPid1FbkSource.SetValue(0.000m);

                    parameterPid1Destination.SetValue(0.000m);

                    parameterAccelRate1.Value = new PValue(20.0m, seconds);

                    parameterDecelRate1.Value = new PValue(20.0m, seconds);

                    // The network protocol is the only value that separates BACnet from Fixed;
                    // every other case writes 0.
                    parameterNetworkProtocol.SetValue(1);

                    parameterPid1Enable.SetValue(0);
                    break;

            }
        }
    }
}
