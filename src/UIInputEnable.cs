using UnityEngine;

/// <summary>
/// Input gate that ScreenInput opens and closes; input on this object is accepted only while it
/// is open.
/// </summary>
public class UIInputEnable : MonoBehaviour
{
    bool _enableInput = true;
    public bool enableInput
    {
        get { return _enableInput; }
        set { _enableInput = value; }
    }
}
