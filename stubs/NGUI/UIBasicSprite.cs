// Stand-in for NGUI's UIBasicSprite: a widget with a fill amount; draws nothing.
public abstract class UIBasicSprite : UIWidget {
    public float fillAmount { set { } }
}
