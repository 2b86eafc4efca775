/*
 * Displays the active quest in one of several WidgetQuestItem slots, one per state. Show switches
 * slots only when the state changes; it then sets that slot's animator bool and, for Complete,
 * plays a sound. Afterwards it writes the progress fill, the localized description followed by the
 * progress text, and the icon into the current slot. Hide clears the animator bool and returns to
 * Idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetQuest : Widget
{
    const float WAIT_TIME = 2f;

    [SerializeField]
    Animator animator;

    [SerializeField]
    List<WidgetQuestItem> items;

    WidgetQuestItem.State currentState;

    /// <summary>
    /// The first item whose state matches currentState, or null when none does.
    /// </summary>
    WidgetQuestItem currentItem
    {
        get
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].state == currentState)
                    return items[i];

            return null;
        }
    }

    void Awake()
    {
        foreach (var item in items)
        {
            item.Show(false);
        }
    }

    public void Hide()
    {
        StopCurrentAnimation();
    }

    public void Show(WidgetQuestItem.State state, string progress, string description, float percentProgress, Texture iconTexture)
    {
        if (currentState != state)
        {
            ShowAnimation(state);
            if (state == WidgetQuestItem.State.Complete)
            {
                SoundManager.instance.PlaySfx2D(SoundEffect.QuestComplete);
            }
        }

        if (state == WidgetQuestItem.State.Progress)
        {
            currentItem.progress.fillAmount = percentProgress;
        }

        var sb = StringBuilderSingleton.NewString();
        currentItem.descriptionTxt = sb.Append(LocaleContainer.Process(description)).Append(' ').Append(progress).ToString();
        currentItem.iconTexture = iconTexture;
    }

    void ShowAnimation(WidgetQuestItem.State state)
    {
        // This must run before currentState changes, because only then does currentItem still
        // resolve to the old slot whose bool it clears.
        StopCurrentAnimation();

        currentState = state;
        animator.SetBool(currentItem.animatorParam, true);
        foreach(var item in items)
        {
            item.Show(item.state == state);
        }
    }

    void StopCurrentAnimation()
    {
        // Does nothing when idle or when no slot has the current state.
        if (currentItem != null && currentState != WidgetQuestItem.State.Idle)
        {
            Debug.LogWarning("StopCurrentAnimation. " + currentItem.animatorParam);
            animator.SetBool(currentItem.animatorParam, false);
            currentState = WidgetQuestItem.State.Idle;
        }
    }
}
