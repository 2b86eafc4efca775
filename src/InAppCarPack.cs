/*
 * Bundle product asset that lists the car products whose cars it unlocks.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "offer", menuName = "InAppCarPack")]
public class InAppCarPack : InAppItem {
    [Space(10)]
    public InAppItem[] cars;
}
