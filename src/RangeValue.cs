/*
 * Unlike RangeInt, this adds no +1, since Unity's float Random.Range can return max itself.
 */
using System;

[Serializable]
public class RangeValue
{
    public float min;
    public float max;

    public float GetRandomInRange()
    {
        return UnityEngine.Random.Range(min, max);
    }
}
