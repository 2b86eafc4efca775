/// <summary>
/// Implemented by objects told of a big donut collision enter.
/// </summary>
public interface IBigDonutCollisionEventReciver
{
    void OnBigDonutCollisionEnter();
}
