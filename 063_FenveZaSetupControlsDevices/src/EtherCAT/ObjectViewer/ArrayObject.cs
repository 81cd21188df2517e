using System;
using System.Collections.ObjectModel;
using FenveZa.Setup.Services.Devices.EtherCAT;
using System.Linq;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    /// <summary>
    /// An object that has one additional UINT8 bit subItem ("Elements") that describes the size of the array and additional
    /// subItem objects for each child element of the array.
    /// </summary>
    public class ArrayObject : ComplexObjectBase
    {
        private DataTypeType[] TypeDictionary { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayObject"/> class.
        /// </summary>
        /// <param name="items">The collection to add the array elements to</param>
        /// <param name="typeDictionary">Dictionary of data types</param>
        /// <param name="type">The datatype object from the device description XML</param>
        /// <param name="objectType">The object type from the device description XML</param>
        public ArrayObject(ObservableCollection<ObjectBase> items, DataTypeType[] typeDictionary, DataTypeType type, ObjectType objectType)
            : base(items, type, objectType)
        {
            TypeDictionary = typeDictionary;
        }

        /// <summary>
        /// Populate the array with child objects
        /// </summary>
        internal override void Populate()
        {
            foreach (var subItem in DataType.Items.OfType<SubItemType>())
            {
                // Sub-index 0 holds the element count and gets no row of its own.
                if (subItem.SubIdx == "0")
                {
                    continue;
                }

                // Sub-items whose type, or whose type's array info, cannot be found add no rows.
                var childType = TypeDictionary.FirstOrDefault(dt => dt.Name == subItem.Type);

                if (childType == null)
                {
                    continue;
                }

                var arrayInfo = childType.Items.OfType<ArrayInfoType>().FirstOrDefault();

                if (arrayInfo == null)
                {
                    continue;
                }

                // The array's own type and flags are replaced by the element base type and the
                // sub-item access, so each child row shares them.
                Type = childType.BaseType;
                Flags = subItem.Flags?.Access?.Value;

                if (int.TryParse(arrayInfo.Elements, out var elements))
                {
                    // Child sub-indexes run from 1 to the element count; e.g. 4 elements make rows
                    // 1 to 4. A count that is not an integer adds no rows.
                    for (int i = 1; i < elements + 1; ++i)
                    {
                        var pdo = new ObjectBase((int)ParseHexDecString(ObjectType.Index.Value), i)
                                      {
                                          Name = $"{Tab}{ObjectType.Name?.FirstOrDefault()?.Value} {i}",
                                          Type = Type,
                                          BitSize = TypeDictionary.FirstOrDefault(t => t.Name == Type)?.BitSize ?? 0,
                                          Flags = Flags
                        };
                        Collection.Add(pdo);
                    }
                }
            }
        }
    }
}
