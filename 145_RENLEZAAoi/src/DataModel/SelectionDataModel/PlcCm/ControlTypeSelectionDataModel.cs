/*
 * PLC control type option for a selection list; the generic base supplies name, icon and enabled
 * state from the type and its enable map.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.PlcCm
{
    public sealed class ControlTypeSelectionDataModel : SelectionDataModel<ControlType>
    {
        public ControlTypeSelectionDataModel(ControlType selectionType, Dictionary<ControlType, bool> selectionTypeMap)
            : base(selectionType, selectionTypeMap)
        {
        }
    }
}
