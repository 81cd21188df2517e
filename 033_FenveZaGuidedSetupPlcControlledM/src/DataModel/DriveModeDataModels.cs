#pragma warning disable SA1402 // file may only contain a single type
namespace FenveZa.GuidedSetup.Shared.DataModel
{
    using System.Collections.Generic;
    using FenveZa.Common.Devices;
    using RENLEZA.Motors;

    /// <summary>
    /// A row of a data table that holds for one drive mode of one drive family.
    /// </summary>
    public abstract class DriveModeDataModelBase
    {
        public DriveModes DriveMode { get; set; }

        public int DriveFamilyID { get; set; }
    }

    /// <summary>
    /// Holds one flag per motor type for this drive mode.
    /// </summary>
    public sealed class DriveModeMotorTypeMap : DriveModeDataModelBase
    {
        public Dictionary<MotorType, bool> MotorTypeMap { get; set; }
    }

}

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Where a brake diagram label sits, and the parameters (first one known wins) it names.
    /// </summary>
    public sealed class LegendDataModel
    {
        public Thickness Position { get; set; }

        public IEnumerable<string> ParameterName { get; set; }
    }

    /// <summary>
    /// A cyclic data mapping shown read-only.
    /// </summary>
    public sealed class CyclicDataModel
    {
        public int MappingNumber { get; set; }

        public string Name { get; set; }

        public string PointedParameterCaption { get; set; }

        public string Value { get; set; }
    }
}
