/*
 * Fills three button slots as a chain: each slot searches from one type after the type the slot
 * above returned, so no type appears in two slots. The highlight effect goes to the first
 * clickable visible slot only; when none is clickable it goes to the share button if the top slot
 * is hidden, or else to the restart button. While enabled it listens to ShareButton.OnShareClick
 * to move the highlight off the share button.
 */
using UnityEngine;

public class ResultScreenButtonManager : MonoBehaviour
{
    [SerializeField]
    private ResultScreenButtonContainer topButton;
    [SerializeField]
    private ResultScreenButtonContainer middleButton;
    [SerializeField]
    private ResultScreenButtonContainer bottomButton;

    [SerializeField]
    [Space(5)]
    private Animator animatorFXShareButton;
    [SerializeField]
    private Animator animatorFXRestartButton;

    bool topFx, middleFX, bottomFX;
    bool allContainersInactive;
    bool shareBtnFX;

    public void ActivateTopButton(bool showTop)
    {
        var first = ResultScreenButton.ButtonType.None;

        if (showTop)
        {
            // If the top slot takes WinPrize, the middle one starts at QuestRewardEnable; with the
            // top hidden, first stays None and the middle one starts at WinPrize.
            first = topButton.ActiveHighestPriorityButton(first + 1);
        }
        else
        {
            topButton.Hide();
        }

        var second = middleButton.ActiveHighestPriorityButton(first + 1);
        // A slot that found nothing returns its start type, and the next slot still begins one
        // type later.
        var third = bottomButton.ActiveHighestPriorityButton(second + 1);

        topFx = false;
        middleFX = false;
        bottomFX = false;

        // A hidden top slot keeps its last button, so it counts only while shown.
        topFx = showTop && topButton.isClickable;
        middleFX = !topFx && middleButton.isClickable;
        bottomFX = !topFx && !middleFX && bottomButton.isClickable;

        topButton.ActivateFXAnimation(topFx);
        middleButton.ActivateFXAnimation(middleFX);
        bottomButton.ActivateFXAnimation(bottomFX);

        allContainersInactive = !topFx && !middleFX && !bottomFX;

        bool showShareButton = allContainersInactive && !showTop;

        animatorFXShareButton.SetBool("onselect", showShareButton);

        // Restart is highlighted only when no slot is clickable and the top slot is shown.
        animatorFXRestartButton.SetBool("onselect", !showShareButton && allContainersInactive);
    }

    private void OnShareClick()
    {
        // Uses the state from the last ActivateTopButton, so after a share the restart button
        // lights only if no slot is clickable.
        bool forceEnableRestartFX = allContainersInactive;

        animatorFXShareButton.SetBool("onselect", false);
        animatorFXRestartButton.SetBool("onselect", forceEnableRestartFX);
    }

    private void OnEnable()
    {
        ShareButton.OnShareClick += OnShareClick;
    }

    private void OnDisable()
    {
        ShareButton.OnShareClick -= OnShareClick;
    }
}
