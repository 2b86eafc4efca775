/// <summary>
/// The three states a UFO object can be in.
/// </summary>
public enum UfoState
{
    Normal,
    Up,
    GoOut
}
