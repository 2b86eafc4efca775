// Stand-in for NGUI's UIWrapContent (a vertical list): ResetChildPositions stacks the children
// itemSize apart and fills each through onInitializeItem; scrolling does not re-wrap rows.
using UnityEngine;

public class UIWrapContent : MonoBehaviour {
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public OnInitializeItem onInitializeItem;

    public void ResetChildPositions() {
        for (int i = 0; i < transform.childCount; i++) {
            var t = transform.GetChild(i);
            t.localPosition = new Vector3(0f, -i * itemSize, 0f);
            if (onInitializeItem != null) onInitializeItem(t.gameObject, i, Mathf.RoundToInt(t.localPosition.y / itemSize));
        }
    }
}
