/// <summary>
/// Achievement counter of one type; OnChangeCount takes a signed int delta.
/// </summary>
public interface IAchievCounter
{
    AchievCounterType type { get; }
    int Count { get; }
    void OnChangeCount(int delta);
}
