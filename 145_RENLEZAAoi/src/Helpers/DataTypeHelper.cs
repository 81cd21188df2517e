/*
 * Wraps an enum value as a combo item, using the given name or, when it is null, the value's
 * ToString text.
 */
using RENLEZA.Aoi.DataModel;
using System;

namespace RENLEZA.Aoi.Helpers
{
    public static class DataTypeHelper
    {
        public static EnumComboItemDataModel<T> CreateEnumComboItemDataModel<T>(this T item, string? name = default)
            where T : Enum
        {
            return new EnumComboItemDataModel<T>
            {
                Item = item,
                Name = name ?? item.ToString(),
            };
        }
    }
}
