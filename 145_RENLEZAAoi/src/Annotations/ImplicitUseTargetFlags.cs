/*
 * Combinable target flags where Default equals Itself (1) and WithMembers joins Itself and Members
 * into 3.
 */
using System;
// ReSharper disable UnusedAutoPropertyAccessor.Global

namespace RENLEZA.Aoi.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
