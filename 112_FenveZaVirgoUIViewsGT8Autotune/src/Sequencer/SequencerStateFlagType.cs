/*
 * Bit flags for sequencer state. Each member is a distinct power of two, so values combine, for
 * example FinalDriveEnable | ZeroSpeed = 9.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer
{
    [Flags]
    public enum SequencerStateFlagType : int
    {
        FinalDriveEnable = 1,
        FinalDriveRun = 2,
        UnderVoltageActive = 4,
        ZeroSpeed = 8,
        DriveTripped = 16,
        SupplyLossDetected = 32
    }
}
