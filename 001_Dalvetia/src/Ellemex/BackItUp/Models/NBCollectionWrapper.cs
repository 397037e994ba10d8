using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NBEngineLib;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// Moves lists between the dashboard and the engine's collections (INBCollection).
    /// </summary>
    public static class NBCollectionWrapper
    {
        /// <summary>
        /// A new engine collection with each item of list converted by converter; null when there
        /// is no list.
        /// </summary>
        public static INBCollection ConvertAll<TInput, TOutput>(List<TInput> list, Converter<TInput, TOutput> converter)
        {
            if (list == null)
            {
                return null;
            }

            INBCollection collection = new NBCollection();
            foreach (TInput item in list)
            {
                collection.Add(converter(item));
            }
            return collection;
        }

        /// <summary>
        /// Adds each item of the engine's collection to list, converted by converter (taken as it
        /// is when there is no converter).
        /// </summary>
        public static void ConvertAll<TOutput, TItem>(INBCollection collection, List<TOutput> list, Converter<TItem, TOutput> converter)
        {
            for (ulong index = 0; index < collection.GetCount(); index++)
            {
                object item = collection.At(index);
                list.Add(converter == null ? (TOutput)item : converter((TItem)item));
            }
        }

        /// <summary>
        /// Lets go of the engine's objects that the collection holds.
        /// </summary>
        public static void ReleaseAll(INBCollection collection)
        {
            if (collection == null)
            {
                return;
            }

            for (ulong index = 0; index < collection.GetCount(); index++)
            {
                object item = collection.At(index);
                if (item != null && Marshal.IsComObject(item))
                {
                    Marshal.ReleaseComObject(item);
                }
            }
        }
    }
}
