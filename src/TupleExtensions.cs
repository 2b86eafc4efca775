/*
 * Lets a list of Tuple pairs be filled with { a, b } collection initializers.
 */
using System.Collections.Generic;

public static class TupleExtensions
{
    public static void Add<T1, T2>(this List<Tuple<T1, T2>> list, T1 a, T2 b)
    {
        list.Add(new Tuple<T1, T2>(a, b));
    }
}
