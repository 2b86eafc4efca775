/*
 * Wraps a lane effect's Animator behind the single "On" bool. Show and Hide flip it and store an
 * optional callback, which the matching animation event invokes later; a new call replaces any
 * callback still waiting.
 */
using System;
using UnityEngine;

public class TankRoadLaneEffectAnimationController : MonoBehaviour {

    private const string AnimatorOnKey = "On";

    [SerializeField]
    private Animator _animator;

    private Action _onAnimationShowComplete;
    private Action _onAnimationHideComplete;

    public void Show(Action onAnimationShowCompleteMethod = null) {

        _onAnimationShowComplete = onAnimationShowCompleteMethod;

        _animator.SetBool(AnimatorOnKey, true);
    }

    public void Hide(Action onAnimationHideCompleteMethod = null) {

        _onAnimationHideComplete = onAnimationHideCompleteMethod;

        _animator.SetBool(AnimatorOnKey, false);
    }

    //used for animation event on roadLaneEffect prefab
    private void onAnimationShowComplete() {
        // The show callback is kept after it runs, so a repeated show-complete event calls it
        // again.
        if (_onAnimationShowComplete != null) {
            _onAnimationShowComplete.Invoke();
        }
    }

    //used for animation event on roadLaneEffect prefab
    private void onAnimationHidecomplete() {
        if (_onAnimationHideComplete != null) {
            _onAnimationHideComplete.Invoke();
        }
        // Cleared after the call so the hide callback, which releases a RoadRenderer lane in the
        // tank event, runs only once.
        _onAnimationHideComplete = null;
    }
}
