using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvetia.Dashboard.Utils
{
    /// <summary>
    /// Helpers over collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Removes every item that matches the predicate.
        /// </summary>
        public static void Remove<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            foreach (T item in collection.Where(predicate).ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
