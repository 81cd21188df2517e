/*
 * Null-object implementation of the user-unit parameter and accuracy interfaces. Both models are
 * always null, giving callers no parameter to read or bind.
 */
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Settings.UserUnit
{
    public class NullUserUnit : IUserUnitParameter, IUserUnitAccuracy
    {
        #region Implementation of IUserUnitAccuracy

        public IParameterModel AccuracyModel => null;

        #endregion //END Implementation of IUserUnitAccuracy

        #region Implementation of IUserUnitParameter

        public IParameterModel UnitModel => null;

        #endregion //END Implementation of IUserUnitParameter
    }
}
