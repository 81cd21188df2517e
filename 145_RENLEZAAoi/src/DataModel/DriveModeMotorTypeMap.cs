/*
 * Adds a true/false flag per motor type to the drive-mode base model; MotorTypeMap starts null.
 */
using System.Collections.Generic;
using RENLEZA.Motors;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class DriveModeMotorTypeMap : DriveModeDataModelBase
    {
        public Dictionary<MotorType, bool> MotorTypeMap { get; set; }
    }
}
