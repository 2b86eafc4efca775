/// <summary>
/// Swipe command for one frame: up SpeedUp, down SlowDown, sideways a move; None when absent.
/// </summary>
public enum PlayerInputEvent
{
    None,
    SpeedUp,
    SlowDown,
    MoveLeft,
    MoveRight
}
