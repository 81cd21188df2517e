using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
    /// <seealso cref="FenveZa.Setup.Tools.IToolCollection" />
    public class ToolCollection : ObservableCollection<IToolInfo>, IToolCollection
    {
        /// <summary>
        /// Gets the workspace device.
        /// </summary>
        /// <value>
        /// The workspace device.
        /// </value>
        public IWorkspaceDrive WorkspaceDrive { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolCollection"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public ToolCollection(IWorkspaceDrive device)
        {
            WorkspaceDrive = device;
        }

        /// <summary>
        /// Builds the top-level tools from the factories of this kind that the drive supports, in tool order.
        /// </summary>
        public void PopulateTools<TToolFactory>() where TToolFactory : IToolFactory
        {
            Clear();

            var tools = ToolManager.Instance.GetToolFactories<TToolFactory>()
                .Where(f => f.IsToolSupported(WorkspaceDrive.Device))
                .Select(f => f.CreateToolInfo(WorkspaceDrive))
                .Where(t => t != null);

            foreach (var tool in tools.OrderBy(t => t.Index)) { Add(tool); }
        }

        /// <summary>
        /// Gets the sections.
        /// </summary>
        /// <param name="requestingToolGuid">The requesting tool unique identifier.</param>
        /// <returns></returns>
        public IEnumerable<IToolSection> GetSections(Guid requestingToolGuid)
        {
            // Sections come from enabled, visible top-level tools and their direct children only;
            // deeper descendants contribute no section.
            List<IToolSection> sections = new();

            //We need the tools in order
            foreach (var tool in Items.Where(ti => ti.Enabled && ti.Visible))
            {
                //Standard
                var section = tool.GetSection(requestingToolGuid);

                // A null section means the tool offers nothing to this requester, so it is
                // skipped.
                if (section != null)
                    sections.Add(section);

                //Child Items
                foreach (var child in tool.Children)
                {
                    section = child.GetSection(requestingToolGuid);

                    if (section != null)
                        sections.Add(section);
                }
            }

            // OrderBy is stable, so sections with equal Index keep collection order, with each
            // parent before its children.
            return sections.OrderBy(i => i.Index);
        }

        /// <summary>
        /// Finds the tool.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public IToolInfo FindTool(Guid guid)
        {
            return FindTool(guid, null);
        }

        /// <summary>
        /// Finds the tool.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="associatedDevice">The associated device.</param>
        /// <returns></returns>
        public IToolInfo FindTool(Guid guid, IDevice associatedDevice)
        {
            // Depth-first search in collection order; the first match wins and null means no
            // match.
            foreach (var info in this)
            {
                var found = InternalFind(info, guid, associatedDevice);

                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// Gets the tools.
        /// </summary>
        /// <value>
        /// The tools.
        /// </value>
        public IEnumerable<IToolInfo> Tools => GetViableTool(this);

        private static IToolInfo InternalFind(IToolInfo info, Guid guid, IDevice associatedDevice = null)
        {
            if (info.Guid == guid)
            {
                //Now check the device
                if (associatedDevice != null)
                {
                    // With a device given, a guid match also needs the tool's Context to be a
                    // device with the same classifier and slot; otherwise the search goes on into
                    // children.
                    if (info.Context is IDevice dev && DeviceAndSlotMatched(dev, associatedDevice))
                        return info;
                }
                else
                {
                    return info;
                }
            }

            foreach (var child in info.Children)
            {
                var found = InternalFind(child, guid, associatedDevice);

                if (found != null)
                    return found;
            }

            return null;
        }

        private static bool DeviceAndSlotMatched(IDevice device, IDevice otherDevice)
        {
            // Devices match by classifier and slot number, not by reference.
            return device.Classifier == otherDevice.Classifier && device.SlotNumber == otherDevice.SlotNumber;
        }

        private static IEnumerable<IToolInfo> GetViableTool(IEnumerable<IToolInfo> source)
        {
            var viableDevices = new List<IToolInfo>();

            foreach (var info in source)
            {
                // Node entries are only containers: they are left out, but their descendants are
                // flattened in, each parent before its children.
                if (info.ToolType != ToolType.Node)
                    viableDevices.Add(info);

                var children = GetViableTool(info.Children).ToList();

                if (children.Any())
                    viableDevices.AddRange(children);
            }

            return viableDevices;
        }
    }
}
