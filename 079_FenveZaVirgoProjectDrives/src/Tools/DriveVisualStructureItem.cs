/*
 * Child data item that holds a drive's visual structure; its fixed object GUID lets
 * DriveVisualStructureFactory find it among the drive's children.
 */
using System;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core.Data;

namespace FenveZa.Virgo.Project.Drives.Tools
{
    internal class DriveVisualStructureItem : CTItem, IVisualStructureProvider
    {
        public static Guid Guid = new Guid("{BF35FE29-3D0A-470F-B550-16618D45C928}");

        public DriveVisualStructureItem(VisualStructure vs)
        {
            base.ObjectGuid = Guid;
            DriveVisualStructure = vs;
        }

        /// <summary>
        /// Exposes the same structure under the IVisualStructureProvider member name.
        /// </summary>
        public VisualStructure VisualStructures
        {
            get { return DriveVisualStructure; }
        }

        public VisualStructure DriveVisualStructure { get; private set; }
    }
}
