/*
 * Exposes the parameter model for the user unit.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Settings.UserUnit
{
    public interface IUserUnitParameter
    {
        IParameterModel UnitModel { get; }
    }
}
