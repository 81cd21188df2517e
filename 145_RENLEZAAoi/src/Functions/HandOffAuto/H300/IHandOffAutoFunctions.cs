/*
 * Sets parameter values when the H300 auto-mode reference selection changes to the given
 * AutoModeReferenceType.
 */
using RENLEZA.Aoi.Enums.H300;

namespace RENLEZA.Aoi.Functions.HandOffAuto.H300
{
    public interface IHandOffAutoFunctions
    {
        void SetParameterValuesOnAutoModeReferenceSelectionChanged(AutoModeReferenceType autoModeReferenceType);
    }
}
