/*
 * Product asset that grants its stored donut count when bought.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

[CreateAssetMenu(fileName = "offer", menuName = "InAppDonut")]
public class InAppDonut : InAppItem {

    public ObscuredInt donuts;
	
}
