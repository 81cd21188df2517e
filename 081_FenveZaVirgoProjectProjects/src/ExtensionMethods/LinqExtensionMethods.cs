/*
 * Walks a tree or chain of items depth first with an explicit stack instead of recursion, yielding
 * each non-null item before its children. All three overloads are lazy iterators, so nothing runs
 * until the result is enumerated, not even the child selector, and each enumeration repeats the
 * walk. They differ only in how the stack is seeded (a sequence or a single item) and whether an
 * item has many children or at most one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Virgo.Project.Projects.ExtensionMethods
{
    /// <summary>
    /// Linq extension methods
    /// </summary>
    public static class LinqExtensionMethods
    {
        /// <summary>
        /// Traverse
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="items">Items</param>
        /// <param name="childSelector">Child selector</param>
        /// <returns>Collection of children</returns>
        public static IEnumerable<T> Traverse<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector)
        {
            // The stack constructor pushes the items in order, so the last one pops first: for
            // items A, B the walk yields B and its whole subtree before A.
            var stack = new Stack<T>(items);
            while (stack.Any())
            {
                var next = stack.Pop();
                // A null item is skipped together with its children, so the selector is never
                // called with null.
                if (next != null)
                {
                    yield return next;
                    foreach (var child in childSelector(next))
                    {
                        // Children are pushed in order and pop in reverse, so the last child of
                        // each item is visited first.
                        stack.Push(child);
                    }
                }
            }
        }

        /// <summary>
        /// Traverse
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="item">Item</param>
        /// <param name="childSelector">Child selector</param>
        /// <returns>Collection of children</returns>
        public static IEnumerable<T> Traverse<T>(this T item, Func<T, IEnumerable<T>> childSelector)
        {
            var stack = new Stack<T>(new[] { item });
            while (stack.Any())
            {
                var next = stack.Pop();
                if (next != null)
                {
                    yield return next;
                    foreach (var child in childSelector(next))
                    {
                        stack.Push(child);
                    }
                }
            }
        }

        /// <summary>
        /// Traverse
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="item">Item</param>
        /// <param name="childSelector">Child selector</param>
        /// <returns>Collection of children</returns>
        public static IEnumerable<T> Traverse<T>(this T item, Func<T, T> childSelector)
        {
            var stack = new Stack<T>(new[] { item });
            while (stack.Any())
            {
                var next = stack.Pop();
                if (next != null)
                {
                    yield return next;
                    // Pushing the single child keeps at most one item on the stack; the chain ends
                    // when the selector returns null.
                    stack.Push(childSelector(next));
                }
            }
        }
    }
}
