// Stand-in for NGUI's UIWidgetContainer: the common base of grids, buttons and toggles.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour {
}
