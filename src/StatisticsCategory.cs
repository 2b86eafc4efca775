/// <summary>
/// The categories an analytics event can be filed under.
/// </summary>
public enum StatisticsCategory
{
    UserAction,
    Payment,
    RoadEvent,
    Event,
    VK
}
