/*
 * Extension methods that binary-search an IList and use that search to pull the entries of a
 * SortedList whose keys fall in an inclusive lower-to-upper range. BinarySearch returns the
 * matching index, or the bitwise complement of the insertion point. Range, RangeValue and RangeKey
 * each locate the lower bound first, then search for the upper bound only from that position on,
 * and copy the span between them into a new list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public static class BinarySearchList
{
    // Find the index of a given key within an IList
    public static Int32 BinarySearch<T>(this IList<T> list, T value, Int32 index, Int32 length, IComparer<T> comparer)
    {
        if(list == null)
            throw new ArgumentNullException("list");
        else if(index >= list.Count)
            return ~list.Count;
        else if(index < 0 || length <= 0)
            return ~list.Count;
        // Clamps the length so the searched window never runs past the end of the list.
        if(length + index > list.Count)
            length = list.Count - index;
        int lo = index;
        int hi = index + length - 1;
        while(lo <= hi)
        {
            // Takes the midpoint as lo plus half the gap, which avoids the overflow that lo + hi
            // could cause.
            int i = lo + ((hi - lo) >> 1);
            int order = comparer.Compare(list[i], value);
            if(order == 0)
                return i;
            if(order < 0)
                lo = i + 1;
            else
                hi = i - 1;
        }
        // lo is where the value would be inserted, and complementing it makes the result negative
        // so callers can tell a miss from a hit.
        return ~lo;
    }

    // Returns a view of the portion of the sorted list between the given indexes
    public static List<KeyValuePair<K, V>> Range<K, V>(this SortedList<K, V> sortedList, K lower, K upper)
    {
        List<KeyValuePair<K, V>> rangeData = new List<KeyValuePair<K, V>>();
        // For example, with keys 10, 20, 30, 40 and a range of 15 to 35, this gives ~1, so
        // lowerPos becomes 1. The upper search gives ~3, so upperPos becomes 2, and 20 and 30 are
        // returned.
        int lowerPos = sortedList.Keys.BinarySearch(lower, 0, sortedList.Count, sortedList.Comparer);
        if(lowerPos < 0)
            lowerPos = ~lowerPos;
        if(lowerPos >= sortedList.Count)
            return rangeData;
        int upperPos = sortedList.Keys.BinarySearch(upper, lowerPos, sortedList.Count - lowerPos, sortedList.Comparer);
        // An upper insertion point equal to lowerPos means upper lies below the first key that is
        // at least lower, so nothing is in range.
        if(upperPos < 0 && ~upperPos == lowerPos)
            return rangeData;
        if(upperPos < 0)
            upperPos = ~upperPos - 1;
        if(upperPos >= sortedList.Count)
            upperPos = sortedList.Count - 1;
        for(int i = lowerPos; i <= upperPos; i++)
            rangeData.Add(sortedList.ElementAt(i));
        return rangeData;
    }

    public static List<V> RangeValue<K, V>(this SortedList<K, V> sortedList, K lower, K upper)
    {
        int lowerPos = sortedList.Keys.BinarySearch(lower, 0, sortedList.Count, sortedList.Comparer);
        if(lowerPos < 0)
            lowerPos = ~lowerPos;
        if(lowerPos >= sortedList.Count)
            return new List<V>();
        int upperPos = sortedList.Keys.BinarySearch(upper, lowerPos, sortedList.Count - lowerPos, sortedList.Comparer);
        if(upperPos < 0 && ~upperPos == lowerPos)
            return new List<V>();
        if(upperPos < 0)
            upperPos = ~upperPos - 1;
        if(upperPos >= sortedList.Count)
            upperPos = sortedList.Count - 1;

        List<V> listV = new List<V>(upperPos - lowerPos + 1);
        for(int i = lowerPos; i <= upperPos; i++)
            listV.Add(sortedList.Values.ElementAt(i));
        return listV;
    }

    public static List<K> RangeKey<K, V>(this SortedList<K, V> sortedList, K lower, K upper)
    {
        int lowerPos = sortedList.Keys.BinarySearch(lower, 0, sortedList.Count, sortedList.Comparer);
        if(lowerPos < 0)
            lowerPos = ~lowerPos;
        if(lowerPos >= sortedList.Count)
            return new List<K>();
        int upperPos = sortedList.Keys.BinarySearch(upper, lowerPos, sortedList.Count - lowerPos, sortedList.Comparer);
        if(upperPos < 0 && ~upperPos == lowerPos)
            return new List<K>();
        if(upperPos < 0)
            upperPos = ~upperPos - 1;
        if(upperPos >= sortedList.Count)
            upperPos = sortedList.Count - 1;

        List<K> listK = new List<K>(upperPos - lowerPos + 1);
        for(int i = lowerPos; i <= upperPos; i++)
            listK.Add(sortedList.Keys.ElementAt(i));
        return listK;
    }
}
