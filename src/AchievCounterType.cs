/// <summary>
/// Lists four counter kinds, Timer, Donuts, Distance and Slides, numbered 0 to 3.
/// </summary>
public enum AchievCounterType
{
    Timer,
    Donuts,
    Distance,
    Slides
}
