/*
 * Swaps two elements of any IList in place, and does nothing when the indices are equal or either
 * one falls outside 0 to Count - 1.
 */
using System.Collections.Generic;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class IListExtension
    {
        public static void Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            if (indexA == indexB)
                return;

            if (indexA < 0 || indexA >= list.Count)
                return;

            if (indexB < 0 || indexB >= list.Count)
                return;

            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }
    }
}
