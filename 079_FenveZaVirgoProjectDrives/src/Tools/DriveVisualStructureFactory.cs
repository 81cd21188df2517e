/*
 * Returns the visual structure for a drive, building it once and caching it as a child item of the
 * drive's data object so later calls reuse the same structure.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Tools;
using FenveZa.Virgo.Project.Drives.Visual;

namespace FenveZa.Virgo.Project.Drives.Tools
{
    [Export(typeof(IDriveVisualStructureFactory))]
    public class DriveVisualStructureFactory : IDriveVisualStructureFactory
    {
        public VisualStructure GetDriveVisualStructure(IDevice drive)
        {
            CTItem ctDrive = drive as CTItem;

            // Drives that are not CTItem objects get null, and nothing is cached for them.
            if (ctDrive == null)
            {
                return null;
            }

            DriveVisualStructureItem vsItem = ctDrive.GetChild(DriveVisualStructureItem.Guid) as DriveVisualStructureItem;

            if (vsItem == null)
            {
                VisualStructure vs = null;

                // The loop does not stop at the first match: the last creator whose IsSupported
                // returns true decides, and if its result is not a VisualStructure, vs ends up
                // null.
                foreach (IDriveVisualStructureCreator vsCreator in IoC.GetAllInstances<IDriveVisualStructureCreator>())
                {
                    if (vsCreator.IsSupported(drive))
                    {
                        vs = vsCreator.CreateDriveVisualStructure(drive) as VisualStructure;
                    }
                }

                // With no supporting creator, or a non-VisualStructure result, the legacy
                // structure is used, so a cached item always holds a structure.
                if (vs == null)
                {
                    vs = new LegacyDriveVisualStructure(drive);
                }

                vsItem = new DriveVisualStructureItem(vs);
                ctDrive.AddChild(vsItem);
            }

            return vsItem.DriveVisualStructure;
        }
    }
}
