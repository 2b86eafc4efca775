using System;

/// <summary>
/// Both ends are included, so min 1 and max 3 give 1, 2 or 3. Declared in the global namespace,
/// so it takes precedence over UnityEngine.RangeInt.
/// </summary>
[Serializable]
public class RangeInt
{
    public int min;
    public int max;

    public int GetRandomInRange()
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
