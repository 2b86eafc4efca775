/// <summary>
/// Declared in the global namespace so it takes precedence over System.Tuple in files that also
/// import System.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 _1;
    public T2 _2;

    public Tuple(T1 a, T2 b)
    {
        _1 = a;
        _2 = b;
    }
}
