using System;

/// <summary>
/// Marks a string field whose value is replaced with the current language's text.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizedAttribute : Attribute
{
}
