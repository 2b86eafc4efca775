/*
 * Shows a warning icon for a set time. The static Show picks the texture configured for the
 * warning type, activates the widget and hides it again after _hideDelay seconds. Each new warning
 * restarts that timer, so repeated warnings keep the widget visible.
 */
using UnityEngine;

public class WidgetWarning : Widget
{
    private const string AnimatoIsOnKey = "on";

    [SerializeField, Header("Warning icons")]
    private WidgetWarningIconByType[] _widgetWarningIconByType;

    [SerializeField, Header("Other")]
    private float _hideDelay;

    [SerializeField]
    private UITexture _iconUITexture;

    private Coroutine _hideBeforeDelayRoutine;

    private static WidgetWarning _instance;

    void Awake()
    {
        // Show works through this stored instance, so it needs a WidgetWarning that has already
        // woken; if there are several, the last one to wake is used.
        _instance = this;
    }
    public static void Show(WidgetWarningType _widgetWarningType)
    {
        _instance.SetupIcon(_widgetWarningType);
        _instance._Show();
    }

    private void SetupIcon(WidgetWarningType _widgetWarningType)
    {
        WidgetWarningIconByType widgetWarningIconByType = null;
        // The first entry matching the type wins.
        for (int i = 0; i < _widgetWarningIconByType.Length; i++)
        {
            if (_widgetWarningIconByType[i].WidgetWarningType == _widgetWarningType)
            {
                widgetWarningIconByType = _widgetWarningIconByType[i];
                break;
            }
        }

        _iconUITexture.mainTexture = widgetWarningIconByType.Texture;
    }

    private void _Show()
    {
        if (_hideBeforeDelayRoutine != null)
        {
            StopCoroutine(_hideBeforeDelayRoutine);
        }

        SetActive(true);
        _hideBeforeDelayRoutine = StartCoroutine(HideBeforeDelay());
    }

    private System.Collections.IEnumerator HideBeforeDelay()
    {
        yield return new WaitForSeconds(_hideDelay);
        SetActive(false);
    }
}

/// <summary>
/// Inspector pairing of a warning type with its icon texture.
/// </summary>
[System.Serializable]
public class WidgetWarningIconByType
{
    public WidgetWarningType WidgetWarningType;
    public Texture2D Texture;
}
