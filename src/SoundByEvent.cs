/*
 * Plays configured sound effects when lifecycle or UI events occur. Awake groups the inspector
 * list by event into _sounds, and each handler calls PlaySounds, which plays every entry for that
 * event as a 2D sound through SoundManager. Entries added to sounds after Awake are not grouped
 * and never play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundByEvent : MonoBehaviour
{
    #region SoundEvent

    public enum SoundEvent
    {
        None,
        Start,
        OnEnable,
        OnDisable,
        OnClick,
        OnActivate,
        OnDeactivate
    }

    #endregion

    #region Data

    [Serializable]
    public class Data
    {
        public SoundEvent       soundEvent;
        public SoundEffect      soundEffect;
    }

    #endregion


    public List<Data> sounds = new List<Data>();


    /// <summary>
    /// An event can have several entries; they play in list order.
    /// </summary>
    private Dictionary<SoundEvent, List<Data>> _sounds = new Dictionary<SoundEvent, List<Data>>();


    private void Awake()
    {
        foreach (var data in sounds)
        {
            if (!_sounds.ContainsKey(data.soundEvent))
                _sounds.Add(data.soundEvent, new List<Data>());
            _sounds[data.soundEvent].Add(data);
        }
    }


    /// <summary>
    /// Unity calls OnEnable before Start and again on each re-enable, so OnEnable entries can play
    /// more than once.
    /// </summary>
    private void Start()
    {
        PlaySounds(SoundEvent.Start);
    }

    private void OnEnable()
    {
        PlaySounds(SoundEvent.OnEnable);
    }

    private void OnDisable()
    {
        PlaySounds(SoundEvent.OnDisable);
    }

    private void OnClick()
    {
        PlaySounds(SoundEvent.OnClick);
    }

    public void OnActivate()
    {
        PlaySounds(SoundEvent.OnActivate);
    }

    public void OnDeactivate()
    {
        PlaySounds(SoundEvent.OnDeactivate);
    }


    /// <summary>
    /// An event with no entries plays nothing.
    /// </summary>
    public void PlaySounds(SoundEvent soundEvent)
    {
        if (_sounds.ContainsKey(soundEvent))
            foreach (Data data in _sounds[soundEvent])
                PlaySound(data.soundEffect);
    }

    public void PlaySound(SoundEffect soundEffect)
    {
        SoundManager.instance.PlaySfx2D(soundEffect);
    }

    public void PlaySoundLoop(SoundEffect soundEffect)
    {
        SoundManager.instance.PlaySfx2D(soundEffect, true);
    }

    public void StopSound(SoundEffect soundEffect)
    {
        SoundManager.instance.StopSfx(soundEffect);
    }
}
