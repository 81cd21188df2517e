/*
 * Stands in for both user-unit interfaces when no models exist: each property returns null.
 */
namespace FenveZa.GuidedSetup.Shared.Settings.UserUnit
{
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public class NullUserUnit : IUserUnitParameter, IUserUnitAccuracy
    {
        public IParameterModel AccuracyModel => null;

        public IParameterModel UnitModel => null;
    }
}
