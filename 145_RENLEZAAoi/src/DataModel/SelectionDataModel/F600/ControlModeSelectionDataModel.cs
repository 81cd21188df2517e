/*
 * F600 pump control mode option for a selection list; all behaviour comes from the generic base,
 * which is given the mode and its enable map.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Enums.F600;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.F600
{
    public sealed class ControlModeSelectionDataModel : SelectionDataModel<PumpControlType>
    {
        public ControlModeSelectionDataModel(PumpControlType selectionType, Dictionary<PumpControlType, bool> selectionTypeMap)
           : base(selectionType, selectionTypeMap)
        {
        }
    }
}
