/*
 * Describes one I/O terminal by its type, product id, terminal and common name. It also names the
 * control, mode, pointer and scaling parameters; the control and mode values are nullable.
 */
using FenveZa.GuidedSetup.Shared.Enums;

using System;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public interface IIoParameterData : IEquatable<IIoParameterData>
    {
        IoType IoType { get; }

        int ProductId { get; }

        string Terminal { get; }

        string CommonName { get; }

        string ControlParameterName { get; }

        int? ControlValue { get; }

        string ModeParameterName { get; }

        int? ModeValue { get; }

        string PointerParameterName { get; }

        string ScalingParameterName { get; }
    }
}
