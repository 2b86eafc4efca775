/*
 * Extension method that clears every trigger parameter on an Animator, leaving other parameter
 * types untouched.
 */
using UnityEngine;

public static class AnimatorUtils
{
    public static void ResetAllTriggers(this Animator animator) {
        foreach (var p in animator.parameters) {
            if (p.type == AnimatorControllerParameterType.Trigger) {
                animator.ResetTrigger(p.name);
            }
        }
    }
}
