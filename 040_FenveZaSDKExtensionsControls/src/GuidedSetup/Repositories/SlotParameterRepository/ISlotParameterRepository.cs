/*
 * Looks up a slot's parameters by string name or by enum value.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories.SlotParameterRepository
{
    using System;
    using Connect.Extensions;
    using Parameters;

    public interface ISlotParameterRepository
    {
        IParameter Parameter(string parameterName);
        IParameter Parameter<T>(T parameterName) where T : Enum;
    }
}
