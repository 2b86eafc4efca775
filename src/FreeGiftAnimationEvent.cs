/*
 * StartExplosion raises OnEvent for its subscribers and does nothing when there are none.
 */
using System;
using UnityEngine;

public class FreeGiftAnimationEvent : MonoBehaviour
{
    public event Action OnEvent;

    public void StartExplosion()
    {
        if (OnEvent != null)
        {
            OnEvent();
        }
    }
}
