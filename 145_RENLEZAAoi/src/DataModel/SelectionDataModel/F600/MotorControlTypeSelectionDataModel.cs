/*
 * F600 motor control type option for a selection list; the generic base supplies name, icon and
 * enabled state from the type and its map.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Enums.F600;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.F600
{
    public sealed class MotorControlTypeSelectionDataModel : SelectionDataModel<MotorControlType>
    {
        public MotorControlTypeSelectionDataModel(MotorControlType selectionControlType, Dictionary<MotorControlType, bool> selectionTypeMap)
            : base(selectionControlType, selectionTypeMap)
        {
        }
    }
}
