/*
 * Holds how many values the enum T declares, read once per type argument through Enum.GetValues.
 */
using System;

public static class EnumCount<T>
{
    public static readonly int Count = Enum.GetValues(typeof(T)).Length;
}
