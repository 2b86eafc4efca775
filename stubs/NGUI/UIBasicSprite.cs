// Stand-in for NGUI's UIBasicSprite: a widget that keeps its fill amount; draws nothing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
    [SerializeField] private float mFillAmount = 1f;

    public float fillAmount {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
