/*
 * Mirrors GamePlay.isPaused in the pause animator and button, and pauses when the app loses focus
 * unless an Android dialog is visible. A click runs a countdown animation before unpausing.
 */
using UnityEngine;

public class WidgetPause : Widget
{
    [SerializeField]
    Animator animator;

    [SerializeField]
    UIButton button;

    bool isPaused;

    void Awake()
    {
        button.onClick.Add(new EventDelegate(Click));
    }

	void Update()
	{
        if (isPaused != GamePlay.isPaused)
        {
            isPaused = GamePlay.isPaused;
            // Cancels any countdown in progress when the pause state is changed elsewhere.
            StopAllCoroutines();

            animator.SetBool("pause", isPaused);
            animator.ResetTrigger("count");
            button.enabled = isPaused;
        }
    }

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus == false && !AndroidApplicationDialog.isVisible)
		{
			GamePlay.isPaused = true;
		}
	}

    void Click()
    {
        StopAllCoroutines();
        StartCoroutine(CountAndRemovePause());
    }

    System.Collections.IEnumerator CountAndRemovePause()
    {
        animator.SetTrigger("count");
        button.enabled = false;

        // Unpauses only once layer 0 reaches the state named "ui_pauseCounter_hide"; until then
        // the game stays paused.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("ui_pauseCounter_hide"))
        {
            yield return null;
        }

        GamePlay.isPaused = false;
    }

}
