/*
 * Linear quantization helpers: RangeEncoder maps a float to a whole number of steps above a
 * minimum. RangeDecoder maps it back using the reciprocal of the same integer scale.
 */
using UnityEngine;

public class RangeDecoder
{
    public float factor;
    public float offset;

    public RangeDecoder(float minVal, float maxVal, int bitCount)
    {
        uint binSize = (uint)(Mathf.RoundToInt(maxVal) - Mathf.RoundToInt(minVal));
        // (1 << bitCount) / binSize is integer division, matching the encoder's scale exactly: 16
        // bits over a span of 16 gives 4096, so factor is 1/4096.
        factor = 1.0f / ((1 << bitCount) / binSize);
        offset = minVal;
    }

    public float Decode(uint val)
    {
        return (val * factor) + offset;
    }
}

public class RangeEncoder
{
    private float factor;
    private float offset;

    public RangeEncoder(float minVal, float maxVal, int bitCount)
    {
        uint binSize = (uint)(Mathf.RoundToInt(maxVal) - Mathf.RoundToInt(minVal));
        factor = (1 << bitCount) / binSize;
        offset = minVal;
    }

    public uint Encode(float val, float roundOffset = 0.0f)
    {
        return (uint)((val - offset) * factor + roundOffset);
    }
}
