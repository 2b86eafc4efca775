/*
 * Base for result-screen buttons: subclasses supply type, isEnable and OnClick. Each enable clears
 * a click flag; if the object is disabled without NotificationOnClick while
 * ScreenController.isInited, OnSkip runs, so a showing ends in a click or a skip. A subclass asks
 * its holder to switch to another type through NotifyChangeType and the OnChangeType event.
 */
using UnityEngine;

public abstract class ResultScreenButton : MonoBehaviour
{
    /// <summary>
    /// Scans go from low values toward Last, so this order is the display priority; Last only ends
    /// those loops.
    /// </summary>
    public enum ButtonType
    {
        None,

        WinPrize,
        QuestRewardEnable,
        FreeGiftEnable,
        RateUs,
        EarnVideo,

        WinPrizeDonutCount,
        FreeGiftTimer,
        EarnVideoTimer,

        Last,
    }

    public abstract ButtonType type { get; }
    public abstract bool isEnable { get; }

    public virtual bool isClickable { get { return true; } }

    public event System.Action<ButtonType> OnChangeType;

    protected bool isActive { get; private set; }
    /// <summary>
    /// isActive tracks only activation done through this method; calling gameObject.SetActive
    /// directly leaves it unchanged.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        isActive = active;
    }

    private bool _isOnClickOcurred;

    private void OnEnable()
    {
        _isOnClickOcurred = false;
    }

    private void OnDisable()
    {
        if (!_isOnClickOcurred && ScreenController.isInited)
        {
            OnSkip();
        }
    }

    public void NotificationOnClick()
    {
        _isOnClickOcurred = true;
        OnClick();
    }

    public virtual void OnSkip()
    {

    }

    public virtual void OnClick()
    {
        Debug.LogWarning(name + " onClick is not implemeneted!");
    }

    protected void NotifyChangeType(ButtonType type)
    {
        if (OnChangeType != null)
        {
            OnChangeType(type);
        }
    }
}
