/*
 * Selection data model for machine types, passing the chosen type, the project's resource manager
 * and the per-type flag map to the shared SelectionDataModel base; it adds no behaviour of its
 * own.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel.SelectionDataModel
{
    public sealed class MachineTypeSelectionDataModel : SelectionDataModel<MachineType>
    {
        public MachineTypeSelectionDataModel(MachineType selectionType, Dictionary<MachineType, bool> selectionTypeMap)
            : base(selectionType, Resources.ResourceManager, selectionTypeMap)
        {
        }
    }
}
