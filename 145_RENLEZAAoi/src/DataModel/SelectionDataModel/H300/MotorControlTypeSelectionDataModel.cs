/*
 * H300 motor control type option for a selection list; the generic base supplies name, icon and
 * enabled state from the given type and its map.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.Enums.H300;

namespace RENLEZA.Aoi.DataModel.SelectionDataModel.H300
{
    public sealed class MotorControlTypeSelectionDataModel : SelectionDataModel<MotorControlType>
    {
        public MotorControlTypeSelectionDataModel(MotorControlType selectionControlType, Dictionary<MotorControlType, bool> selectionTypeMap)
            : base(selectionControlType, selectionTypeMap)
        {
        }
    }
}
