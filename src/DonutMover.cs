/*
 * Moves an object along a cubic Bezier curve to a target while spinning it about z, then reports
 * completion through a callback. MoveTo builds the curve from the current position in SetPositions
 * and restarts the movement coroutine. The four public points are also used by the gizmo drawing,
 * which shows the current path while the object is selected.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class DonutMover : MonoBehaviour
{
    public enum Style
    {
        WithUp,
        MoreLiner,
    }

    public Style style;

    public Vector3 from;
    public Vector3 p1;
    public Vector3 p2;
    public Vector3 to;

    public float speed = 1f;

    /// <summary>
    /// Collapses every control point onto the current position, so before any move the curve is a
    /// single point; ExecuteInEditMode makes this run in the editor too.
    /// </summary>
    void Awake()
    {
        from = transform.position;
        p1 = transform.position;
        p2 = transform.position;
        to = transform.position;
    }

    public void MoveTo(Vector3 to, Action<DonutMover> onFinish)
    {
        SetPositions(transform.position, to);
        // Stopping first cancels an unfinished move, and that move's onFinish is then never
        // called.
        StopAllCoroutines();
        StartCoroutine(_MoveTo(onFinish));
    }

    void SetPositions(Vector3 from, Vector3 to)
    {
        this.from = from;
        this.to = to;

        var dx = to.x - from.x;

        // p1 sits at the start's x, plus random jitter, and at the target's height, while p2 sits
        // on the target itself. For from (0,0) and to (4,5), WithUp picks p1.x in [-8, 4] and
        // MoreLiner in [-2, 2], with p1.y = 5 in both cases.
        p1 = from;
        p1.y = to.y;
        switch (style)
        {
            case Style.WithUp: p1.x += UnityEngine.Random.Range(-dx * 2f, dx); break;
            case Style.MoreLiner: p1.x += UnityEngine.Random.Range(-dx / 2f, dx / 2f); break;
        }

        p2 = to;
    }

    IEnumerator _MoveTo(Action<DonutMover> onFinish)
    {
        float f = 0f;
        while (f < 1f)
        {
            // f grows by speed times the frame time, so a move lasts about 1/speed seconds, which
            // is 1 second at the default speed of 1. The z spin adds the same amount, in degrees,
            // each frame.
            f = Mathf.Clamp01(f + speed * Time.deltaTime);

            transform.position = MathUtils.CalculateBezierPoint(f, from, p1, p2, to);

            var rotation = transform.eulerAngles;
            rotation += new Vector3(0f, 0f, speed * Time.deltaTime);
            transform.eulerAngles = rotation;

            yield return null;
        }

        if (onFinish != null)
            onFinish(this);
    }

    void OnDrawGizmosSelected()
    {
        var radius = 0.01f;
        var n = 1000;
        for (int i = 1; i <= n; i++)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(from, radius);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(to, radius);

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(p1, radius);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(p2, radius);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(
                MathUtils.CalculateBezierPoint(((float)i - 1) / n, from, p1, p2, to),
                MathUtils.CalculateBezierPoint(((float)i) / n, from, p1, p2, to)
            );
        }
    }
}
