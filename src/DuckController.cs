/*
 * Animates a duck that crosses the road in timed jumps and flattens when a car hits it. A
 * coroutine started on enable repeatedly waits TimeToThink, fires the jump trigger and waits for
 * the jump state to finish. A car collision stops that coroutine and squashes the duck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuckController : MonoBehaviour 
{
    private const string jumpAnimName = "Crossyguy_jump";

	[SerializeField]
	private Animator animator;
	[SerializeField]
	private PlayerCameraShake shakeCameraOnDead;

    private float timeToThink;
    public float TimeToThink
    {
        get
        {
            return timeToThink;
        }
        set
        {
            timeToThink = value;
        }
    }

    public float jumpTime
    {
        get
        {
            // Looks up the jump clip's length by name in the animator's controller; if the clip is
            // missing, it logs an error and returns 0.
            foreach (var clip in animator.runtimeAnimatorController.animationClips)
            {
                if (clip.name == jumpAnimName)
                {
                    return clip.length;
                }
            }

            Debug.LogErrorFormat("Can't find animation {0}", jumpAnimName);
            return 0.0f;
        }
    }

    public float animatorSpeed
    {
        get
        {
            return animator.speed;
        }
        set
        {
            animator.speed = value;
        }
    }

	private Vector3 roadPosition
	{
		get
		{
			return Road.instance.transform.position;
		}
	}

	private void OnEnable()
	{
		SetFlat (false);
		// The coroutine is started by name, so it can only be stopped by name. Stopping it first
		// keeps a re-enable from running two loops.
		StopCoroutine ("JumpAnimation");
		StartCoroutine ("JumpAnimation");
	}

	private IEnumerator JumpAnimation()
	{
		while (true)
		{
			yield return new WaitForSeconds(TimeToThink);
			animator.SetTrigger ("jump");
			// Waiting one frame lets the animator pick up the trigger before its state is checked.
			yield return null;

			SoundManager.instance.PlaySfx(SoundEffect.DuckJump, transform.position);

			while (animator.IsInTransition (0) 
				|| animator.GetCurrentAnimatorStateInfo (0).IsName (jumpAnimName))
			{
				yield return null;
			}

			yield return null;
		}
	}

	private void FixPosition()
	{
		Vector3 position = transform.position;
		// Keeps the duck from sinking below the road surface.
		position.y = Mathf.Max(roadPosition.y, position.y);
		transform.position = position;
	}

	private void LateUpdate()
	{
		FixPosition ();
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.GetComponent<CarController> ())
		{
			OnDead ();

			if (collider.gameObject.GetComponent<PlayerCar>())
			{
				GamePlay.playerCamera.AddCameraShake(shakeCameraOnDead);
			}
		}
	}

	private void OnDead()
	{
		Vector3 position = transform.position;
		position.y = roadPosition.y;
		transform.position = position;

		SetFlat (true);

		SoundManager.instance.PlaySfx (SoundEffect.DuckDead, transform.position);
		StopCoroutine ("JumpAnimation");
	}

	private void SetFlat(bool isFlat)
	{
		GetComponent<BoxCollider> ().enabled = !isFlat;
		animator.enabled = !isFlat;

		if (isFlat)
		{
			transform.Rotate (0, 0, 90);
			// Squashes the duck to a fifth of its width after turning it onto its side;
			// unflattening restores only the scale.
			transform.localScale = new Vector3 (0.2f, 1.0f, 1.0f);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
	}
}
