using UnityEngine;

public static class MathUtils
{
    public static float GetRandomRage(Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// Cubic Bezier: t 0 gives p0 and t 1 gives p3; p1 and p2 are the control points.
    /// </summary>
    public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }
}
