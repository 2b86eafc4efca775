// Stand-in for NGUI's UILabel: keeps its text; draws nothing.
using UnityEngine;

public class UILabel : UIWidget {
    [SerializeField] private string mText = "";

    public string text {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
