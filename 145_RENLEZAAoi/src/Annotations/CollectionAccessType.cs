/*
 * Flag set for collection access; UpdatedContent combines ModifyExistingContent (2) with bit 4,
 * giving 6.
 */
using System;

namespace RENLEZA.Aoi.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4
    }
}
