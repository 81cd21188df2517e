/*
 * Looks up a slot parameter by its string name, or by any enum value used as the name.
 */
using FenveZa.Parameters;
using System;

namespace RENLEZA.Aoi.Repositories.SlotParameterRepository
{
    public interface ISlotParameterRepository
    {
        IParameter Parameter(string parameterName);

        IParameter Parameter<T>(T parameterName) where T : Enum;
    }
}
