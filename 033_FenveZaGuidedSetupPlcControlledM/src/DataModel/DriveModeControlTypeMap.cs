/*
 * Adds to the shared drive-mode base model a table of bool flags keyed by control type.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel
{
    public sealed class DriveModeControlTypeMap : DriveModeDataModelBase
    {
        public Dictionary<ControlType, bool> ControlTypeMap { get; set; }
    }
}
