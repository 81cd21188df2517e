/*
 * Combinable flags for implicit use kinds; Default is Access, Assign and
 * InstantiatedWithFixedConstructorSignature together, so 1 + 2 + 4 = 7.
 */
using System;

namespace RENLEZA.Aoi.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
