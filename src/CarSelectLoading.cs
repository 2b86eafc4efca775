/*
 * Plays a loading overlay in and out with its own camera and colliders, and calls back once the
 * animation has settled. Show enables the camera and collider root before waiting. Hide waits
 * first and disables them afterwards, so they stay active through the whole out animation.
 */
using System;
using System.Collections;
using UnityEngine;

public class CarSelectLoading : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private GameObject _colliderRoot;

	private static readonly WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

	private void Awake()
	{
		_camera.enabled = false;
		_colliderRoot.SetActive(false);
	}

	public void Show(Action onShowed)
	{
		StartCoroutine(_Activate(onShowed));
	}

	private IEnumerator _Activate(Action onShowed)
	{
		_camera.enabled = true;
		_colliderRoot.SetActive(true);

		_animator.SetBool("on", true);
		// Update(0) applies the new bool at once, so the wait loop sees the transition rather than
		// the previous finished state.
		_animator.Update(0);

		// The loop runs until no transition is active and the current state has played through
		// once, with normalized time at 1 or more.
		while (_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
		{
			yield return _waitForEndOfFrame;
		}

		if (onShowed != null)
		{
			onShowed();
		}
	}

	public void Hide(Action onHided)
	{
		StartCoroutine(_Deactivate(onHided));
	}

	private IEnumerator _Deactivate(Action onHided)
	{
		_animator.SetBool("on", false);
		_animator.Update(0);

		while (_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
		{
			yield return _waitForEndOfFrame;
		}

		_colliderRoot.SetActive(false);
		_camera.enabled = false;

		if (onHided != null)
		{
			onHided();
		}
	}
}
