/*
 * H300 pump control mode option for a selection list; the generic base supplies name, icon and
 * enabled state from the mode and its map.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.Enums.H300;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.H300
{
    public sealed class ControlModeSelectionDataModel : SelectionDataModel<PumpControlType>
    {
        public ControlModeSelectionDataModel(PumpControlType selectionType, Dictionary<PumpControlType, bool> selectionTypeMap)
           : base(selectionType, selectionTypeMap)
        {
        }
    }
}
