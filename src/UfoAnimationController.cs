/*
 * Maps UfoState to an integer Animator parameter and plays a sound for some states. State
 * completions are announced through a UnityEvent that UFOController subscribes to.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class EventUfoChangingStateComplete : UnityEvent<UfoState> { }

public class UfoAnimationController : MonoBehaviour {
    private const string AnimatorStateKey = "State";
    private const string AnimatorForceResetKey = "ResetForce";

    [SerializeField]
    private Animator _animator;

    public EventUfoChangingStateComplete EventUfoChangingStateComplete;

    Dictionary<UfoState, SoundEffect> sounds;

    /// <summary>
    /// Only Normal and GoOut have sounds, so entering Up is silent; the event object is created
    /// here so UFOController can add its listener in Awake.
    /// </summary>
    public UfoAnimationController() {
        EventUfoChangingStateComplete = new EventUfoChangingStateComplete();

        Dictionary<UfoState, SoundEffect> sounds = new Dictionary<UfoState, SoundEffect>();
        sounds.Add(UfoState.Normal, SoundEffect.UfoNormal);
        sounds.Add(UfoState.GoOut, SoundEffect.UfoGoOut);

        this.sounds = sounds;
    }

    public void SetNormalStateForced() {
        SetState(UfoState.Normal);
        // Besides setting Normal, this fires the ResetForce trigger.
        _animator.SetTrigger(AnimatorForceResetKey);
    }

    public void SetState(UfoState state) {
        _animator.SetInteger(AnimatorStateKey, (int)state);

        // The sound is skipped when no SoundManager instance exists.
        if (sounds.ContainsKey(state) && SoundManager.instance) {
            SoundManager.instance.PlaySfx2D(sounds[state]);
        }
    }

    /// <summary>
    /// Raises the completion event with newState; UFOController reacts only to Up and GoOut.
    /// </summary>
    public void StateChangeComplete(UfoState newState) {
        if (EventUfoChangingStateComplete != null) {
            EventUfoChangingStateComplete.Invoke(newState);
        }
    }
}
