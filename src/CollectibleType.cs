/// <summary>
/// Kinds of collectible item; Donut is the only value declared.
/// </summary>
public enum CollectibleType
{
    Donut
}
