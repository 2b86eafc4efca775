/*
 * Drives a loading popup with a retry button through two animators. SetState maps three states
 * onto the popup's "on" flag and the retry button's "on" flag; Hide leaves the retry flag as it
 * was. A retry click runs the callback given to ShowRetry and then returns to the loading state.
 */
using UnityEngine;
using System;

public class LeaderBoardLoadingPopup : MonoBehaviour
{

    const string popupAnimatorIsOnKey = "on";

    const string retryButtonAnimatorIsOnKey = "on";

    const string resetAnimatorTriggerKey = "reset";

    [SerializeField]
    private UIButton retryButton;

    Action _onRetryButtonClick;

    [SerializeField]
    private Animator popupAnimator;

    [SerializeField]
    private Animator retryButtonAnimator;

    void Start()
    {
        retryButton.onClick.Add(new EventDelegate(OnRetryButtonClick));
    }

    public void ShowLoading()
    {
        Debug.Log("show");
        SetState(LeaderBoardLoadingPopupState.ShowLoading);
    }

    public void ShowRetry(Action onRetryButtonClick)
    {
        _onRetryButtonClick = onRetryButtonClick;
        SetState(LeaderBoardLoadingPopupState.ShowRetry);
    }

    public void Hide()
    {
        Debug.Log("hide");
        SetState(LeaderBoardLoadingPopupState.Hide);
    }

    private void OnRetryButtonClick()
    {
        Debug.Log("retry");
        // Null when ShowRetry was never called; the popup still switches to loading.
        if (_onRetryButtonClick != null)
        {
            _onRetryButtonClick();
        }

        SetState(LeaderBoardLoadingPopupState.ShowLoading);
    }

    /// <summary>
    /// Passes through loading first so the retry flag is cleared, then hides, then fires the reset
    /// trigger. The end state is popup off with retry off.
    /// </summary>
    public void Reset()
    {
        SetState(LeaderBoardLoadingPopupState.ShowLoading);
        SetState(LeaderBoardLoadingPopupState.Hide);
        popupAnimator.SetTrigger(resetAnimatorTriggerKey);
    }

    private void SetState(LeaderBoardLoadingPopupState state)
    {
        switch (state)
        {
            case LeaderBoardLoadingPopupState.ShowLoading:
            {
                popupAnimator.SetBool(popupAnimatorIsOnKey, true);
                retryButtonAnimator.SetBool(retryButtonAnimatorIsOnKey, false);
                break;
            }
            case LeaderBoardLoadingPopupState.ShowRetry:
            {
                popupAnimator.SetBool(popupAnimatorIsOnKey, true);
                retryButtonAnimator.SetBool(retryButtonAnimatorIsOnKey, true);
                break;
            }
            case LeaderBoardLoadingPopupState.Hide:
            {
                popupAnimator.SetBool(popupAnimatorIsOnKey, false);
                break;
            }
            default:
            {
                // Reached only for enum values outside the three handled here.
                throw new NotImplementedException("Haven't implementation for state " + state);
            }
        }
    }
}
