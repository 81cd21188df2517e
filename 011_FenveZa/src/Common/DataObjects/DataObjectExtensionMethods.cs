namespace FenveZa.Common.DataObjects
{
    using System.Collections.Generic;
    using System.Linq;

    public static class DataObjectExtensionMethods
    {
        /// <summary>
        /// Returns the first child found
        /// </summary>
        public static TChild FindChild<TChild>(this IDataObject dataObject)
        {
            // Depth-first, pre-order: each child is tested before its own descendants, and earlier
            // siblings' subtrees are searched before later siblings. Returns default when nothing
            // matches.
            foreach (IDataObject child in dataObject.Children)
            {
                if (child is TChild)
                {
                    return (TChild)child;
                }
                TChild grandChild = child.FindChild<TChild>();
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return default;
        }

        /// <summary>
        /// Returns all descendants of the given type
        /// </summary>
        public static IEnumerable<TChild> FindChildren<TChild>(this IDataObject dataObject)
        {
            // Collects matches in pre-order. The descendants of a match are still searched, so
            // nested matches are included. The object itself is never included.
            List<TChild> children = new List<TChild>();

            foreach (IDataObject child in dataObject.Children)
            {
                if (child is TChild)
                {
                    TChild childT = (TChild)child;
                    children.Add(childT);
                }

                children.AddRange(child.FindChildren<TChild>());
            }
            return children;
        }

        public static TParent FindParent<TParent>(this IDataObject dataObject)
        {
            // Searches ancestors only, starting at the parent. Returns default at the root.
            if (dataObject.Parent == null)
            {
                return default;
            }

            return dataObject.Parent is TParent ? (TParent)dataObject.Parent : FindParent<TParent>(dataObject.Parent);
        }

        /// <summary>
        /// Finds the data objects held by another data object.
        /// <example>
        /// Usage:
        /// IEnumerable{CompareData} = dataObject.Seek{FileDataObject, CompareData}();
        /// </example>
        /// </summary>
        /// <typeparam name="TStartObject">The parent of the objects we are looking for.</typeparam>
        /// <typeparam name="TDataObject">The object type looking for</typeparam>
        /// <param name="dataObject">The start data object if not of type TStartObject will go up tree looking for it.</param>
        /// <returns>Returns IEnumerable</returns>
        public static IEnumerable<TDataObject> Seek<TStartObject, TDataObject>(this IDataObject dataObject)
            where TStartObject : IDataObject
            where TDataObject : IDataObject
        {
            // The search starts at the parent, so dataObject itself is never used as the start
            // object. Returns an empty sequence when no ancestor of TStartObject exists.
            TStartObject startObject = dataObject.FindParent<TStartObject>();
            if (startObject != null)
            {
                return startObject.FindChildren<TDataObject>();
            }
            return Enumerable.Empty<TDataObject>();
        }
    }
}
