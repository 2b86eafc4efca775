using System.Text;

/// <summary>
/// Every call clears and returns the same builder, so a string must be finished before the next
/// call.
/// </summary>
public static class StringBuilderSingleton
{
    private static StringBuilder _builder = new StringBuilder();

    public static StringBuilder NewString()
    {
        _builder.Length = 0;
        return _builder;
    }
}
