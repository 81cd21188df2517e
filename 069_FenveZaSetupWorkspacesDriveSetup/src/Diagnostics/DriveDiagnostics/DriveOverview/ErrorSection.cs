using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics.DriveOverview
{
    /// <summary>
    /// The drive overview's section for a tripped drive: the active trip, and the sections the drive's tools offer
    /// about it when asked with this section's id (the motor tool's for a motor trip), in index order. The id is chosen.
    /// </summary>
    public sealed class ErrorSection : DriveOverviewSectionBase
    {
        public static Guid Guid { get; } = new Guid("{C4E1B7A2-5D3F-4A96-8E20-7B1F9D6A3C58}");

        public ErrorSection(IToolInfo parentToolInfo)
            : base(parentToolInfo)
        {
            Sections = WorkspaceDrive?.Tools?.GetSections(Guid).OrderBy(s => s.Index).ToList() ?? new List<IToolSection>();
        }

        public override object Header => SR.DriveRunCondition_Tripped;

        /// <summary>
        /// First among the overview's sections.
        /// </summary>
        public override int Index => int.MinValue;

        public IReadOnlyList<IToolSection> Sections { get; }
    }
}
