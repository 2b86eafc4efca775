/*
 * One slot on the result screen holding several ResultScreenButton children, of which one is shown
 * at a time. ActiveHighestPriorityButton scans types from a starting priority, activates the first
 * enabled child and returns its type. The outer UIButton forwards clicks to the current child;
 * when that child requests another type through OnChangeType, the slot switches and plays a
 * background effect that hides itself when its animation finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultScreenButtonContainer : MonoBehaviour
{

    [SerializeField]
    private UIButton button;
    [SerializeField]
    [Space(10)]
    private Animator animator;
    [SerializeField]
    private Animator animatorBkgFX;

    private List<ResultScreenButton> _buttons;
    /// <summary>
    /// Built on first use from all children, inactive ones included, and kept afterwards.
    /// </summary>
    private List<ResultScreenButton> cachedbuttons
    {
        get
        {
            if (_buttons == null)
            {
                _buttons = new List<ResultScreenButton>(GetComponentsInChildren<ResultScreenButton>(true));
            }

            return _buttons;
        }
    }

    private ResultScreenButton _currentButton;

    public bool isClickable
    {
        // False until a button has been selected; after Hide it still reports the last selected
        // button.
        get { return (_currentButton == null) ? false : _currentButton.isClickable; }
    }

    private void Start()
    {
        button.onClick.Add(new EventDelegate(OnButtonClick));

        // The background effect stays hidden until a button requests a type change.
        animatorBkgFX.gameObject.SetActive(false);
        animatorBkgFX.GetComponent<AnimationFinishedEvent>().OnFinished += OnAnimationFinished;
    }

    private void OnAnimationFinished()
    {
        animatorBkgFX.gameObject.SetActive(false);
    }

    private void OnButtonClick()
    {
        if (_currentButton == null)
        {
            Debug.LogError("ResultScreenButtonContainer. current button is null!");
            return;
        }

        _currentButton.NotificationOnClick();
    }

    private void SetActive(ResultScreenButton.ButtonType type) 
    {
        button.gameObject.SetActive(true);
        Debug.LogFormat("{0}  {1} ", name, type);
        // Each matching child holds this OnChangeType handler once, however often it is shown.
        // The collider follows the new button's clickability.
        foreach (var b in cachedbuttons)
        {
            if (b.type == type)
            {
                _currentButton = b;
                _currentButton.OnChangeType -= OnChangeButtonType;
                _currentButton.OnChangeType += OnChangeButtonType;

                button.GetComponent<Collider>().enabled = _currentButton.isClickable;
            }

            // Every child whose type differs is hidden; if no child matches, all are hidden and
            // _currentButton keeps its previous value.
            b.SetActive(b.type == type);
        }
    }

    private void OnChangeButtonType(ResultScreenButton.ButtonType type)
    {
        // Logs the old type before SetActive replaces _currentButton.
        Debug.LogWarningFormat("{0} OnChangeButtonType from {1} to {2}", name, _currentButton.type, type);
        SetActive(type);
        animatorBkgFX.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Debug.LogWarningFormat("{0} is hided", name);
        // Only the outer button is hidden; the current child and its handler stay in place.
        button.gameObject.SetActive(false);
    }

    public ResultScreenButton.ButtonType ActiveHighestPriorityButton(ResultScreenButton.ButtonType startPriority)
    {
        // If nothing from startPriority up is enabled, startPriority itself is activated and
        // returned; for example, starting at EarnVideo with no enabled button returns EarnVideo.
        var curButton = startPriority;

        for (ResultScreenButton.ButtonType i = startPriority; i < ResultScreenButton.ButtonType.Last; ++i)
        {
            var priority = i;
            var btn = cachedbuttons.Find(b => b.type == priority);

            if (btn != null && btn.isEnable)
            {
                curButton = priority;
                break;
            }
        }

        SetActive(curButton);

        return curButton;
    }

    public void ActivateFXAnimation(bool activate)
    {
        animator.SetBool("fx", activate);
    }
}
