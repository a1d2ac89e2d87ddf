/*
 * Picks a random value of enum T from Enum.GetValues, creating its shared Random on first use.
 */
using System;

public class EnumUtil
{
    private static Random _random;
    
    public static T ChooseRandomValueInEnum<T>()
    {
        if (_random == null)
        {
            _random = new Random();
        }
        
        Array values = System.Enum.GetValues(typeof(T));
        return (T)values.GetValue(_random.Next(values.Length));
    }
}
