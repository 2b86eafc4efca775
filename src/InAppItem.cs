/*
 * Base product asset: a store id plus the display name and description used for goods.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "InApp", menuName = "InAppItem")]
public class InAppItem : ScriptableObject {
	public string productMarketId;
    public string productName;
    public string description;
}
