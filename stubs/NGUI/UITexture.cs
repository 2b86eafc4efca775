// Stand-in for NGUI's UITexture: a widget that keeps the texture it shows; draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite {
    [SerializeField] private Texture mTexture;

    public Texture mainTexture {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
