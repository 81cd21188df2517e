/*
 * Adds a true/false flag per control type to the drive-mode base model; ControlTypeMap starts
 * null.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class DriveModeControlTypeMap : DriveModeDataModelBase
    {
        public Dictionary<ControlType, bool> ControlTypeMap { get; set; }
    }
}
