// Stand-in for NGUI's UIButtonColor: the base of UIButton; tints nothing.
public class UIButtonColor : UIWidgetContainer {
}
