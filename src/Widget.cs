/*
 * Shows or hides a UI object through an Animator bool named "on". Showing activates the object and
 * sets the bool; hiding clears the bool and deactivates the object once the animation has
 * finished.
 */
using UnityEngine;
using System.Collections;

public class Widget : MonoBehaviour
{
	private static readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
	private static readonly int animatorOnHash = Animator.StringToHash("on");
	[SerializeField]
	private Animator animWidget = null;

	public virtual void SetActive(bool active)
	{
		if (active)
		{
			gameObject.SetActive(true);
			AnimatorOnOff(true);
			StopCoroutine("Hide");
		}
		else if (gameObject.activeSelf)
		{
			StopCoroutine("Hide");
			// Hide is restarted by name, so a second hide request replaces the first rather than
			// running alongside it.
			StartCoroutine("Hide");
		}
	}

	public void AnimatorOnOff(bool on)
	{
		if (animWidget)
		{
			animWidget.SetBool(animatorOnHash, on);
		}
	}

	IEnumerator Hide()
	{
		if (animWidget)
		{
			AnimatorOnOff(false);
			// Evaluating the animator at once lets the wait below see the new transition rather
			// than the finished state it left.
			animWidget.Update(0f);
			while (animWidget.IsInTransition(0) || animWidget.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return _waitForFixedUpdate;
			}
		}

		gameObject.SetActive(false);
	}
}
