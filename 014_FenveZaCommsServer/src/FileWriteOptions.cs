namespace FenveZa.CommsServer
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A special flag that should only be used in specific circumstances when writing files to rather specific targets with specific goals.
    /// </summary>
    [Flags]
    [SuppressMessage("Correctness", "CPL0003:Enum flags on enum type without '[Flags]' attribute", Justification = "Legacy")]
    public enum FileWriteOptions
    {
        // No special option.
        None = 0,

        // Skip the logic that automatically calculates the optimal maximum buffer size based on the target. Use only if you really know what you're doing and have no choice but to to overrule the target settings.
        // This option should only be used if your host machine cannot support the throughput required for your file to be sent safely due to limitations in the environment it is currently running in.
        // Do realize, however, that the maximum buffer size chosen will HAVE TO BE what the target expects, since this is how the target buffers the information from the incoming writes of the file. Thus, as per
        // the policy of the assumed necessity of this option, this option comes into play only when you choose to overrule this value in such a way that it does not match what your target accepts.
        [SuppressMessage("Design", "CA1069:Enums should not have duplicate values", Justification = "That's what we intend to do.")]
        DisableAutoBufferSize = 0x00000001,

        // Options part 123 passes; this version of the comms user does not act on them.
        DoNotCreateEncrpytedVersion = 0x00000002,
        UseUnloggedDownload = 0x00000004,
        // Option the connection manager (041) passes for one-parameter writes; this version of the comms user does not act on it.
        UseOneParameterFileWrite = 0x00000008,
        // Option the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer) passes for an Olympian composite image; this version of the comms user does not act on it.
        FileCreate = 0x00000010,
        // Option the safety views (FenveZa.Virgo.Views.Options.SafetyViews) pass for a write over the black channel; this version of the comms user does not act on it.
        EnableBlackChannelIntegrity = 0x00000020
    }
}
