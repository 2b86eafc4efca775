/*
 * Per-car capture record built when the UFO grabs a car: start distance and scale are fixed
 * references for the shrinking, and rotationSpeed is a random magnitude signed by the entry side.
 */
using UnityEngine;

public struct UfoDistanceBetweenTraffic {
    public UfoDistanceBetweenTraffic(float distance, Traffic traffic, Vector3 normalizedDirection, RangeValue rotationSpeedRange) {
        StartDistnace = distance;
        Traffic = traffic;
        StartScale = traffic.gameObject.transform.localScale;
        NormalizedDirection = normalizedDirection;
        // With a direction of plus or minus X, a random 3 becomes 3 for a car on the right and -3
        // for one on the left.
        this.rotationSpeed = rotationSpeedRange.GetRandomInRange() * normalizedDirection.x;
    }

    public float StartDistnace;
    public Traffic Traffic;
    public Vector3 StartScale;
    public Vector3 NormalizedDirection;
    public float rotationSpeed;
}
