/*
 * Extension methods that pick a random element from, or shuffle, an array, list or sequence. They
 * all draw from one shared static Random, and an empty collection fails at the index or ElementAt
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ArrayExtensions
{
    private static System.Random rand = new System.Random();

    public static T GetRandomItem<T>(this T[] items)
    {
        return items[rand.Next(0, items.Length)];
    }
    
    public static T GetRandomItem<T>(this List<T> items)
    {
        return items[rand.Next(0, items.Count)];
    }
    
    public static T GetRandomItem<T>(this IList<T> items)
    {
        return items[rand.Next(0, items.Count)];
    }
    
    public static T GetRandomItem<T>(this IEnumerable<T> items)
    {
        return items.ElementAt(rand.Next(0, items.Count()));
    }
    
    /// <summary>
    /// Shuffles a list copy of the array and returns that as a new array, so the array passed in
    /// keeps its order.
    /// </summary>
    public static T[] Shuffle<T>(this T[] array)
    {
        return array.ToList().Shuffle().ToArray();
    }
    
    /// <summary>
    /// Fisher–Yates shuffle done in place: walking n down from the end, each slot swaps with a
    /// random index in 0..n inclusive, and the same list is returned.
    /// </summary>
    public static IList<T> Shuffle<T>(this IList<T> list)
    {
        int n = list.Count();
        
        while (n > 1) 
        { 
            n--;
            int k = rand.Next(0, n + 1); 
            T value = list[k]; 
            list[k] = list[n]; 
            list[n] = value; 
        }

        return list;
    }
}
