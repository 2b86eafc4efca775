/// <summary>
/// The categories a timed analytics measurement can be filed under.
/// </summary>
public enum StatisticsTimingCategory
{
    Social,
    Payment
}
