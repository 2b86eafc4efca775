/*
 * Lets a component raise an event when NotifyFinished is called.
 */
using System;
using UnityEngine;

public class AnimationFinishedEvent : MonoBehaviour {
	public event Action OnFinished;
	
	public void NotifyFinished() {
		if (OnFinished != null) {
            OnFinished();
        }
	}
}
