/*
 * Decides when a road event may start, in one of two modes. In early sessions it triggers once as
 * the score passes each milestone enabled for the current session. After three played sessions, or
 * once the score exceeds the largest milestone, it switches to random waits between the min and
 * max delay. Its Start coroutine runs those waits, and OnStartEvent clears the ready flag when an
 * event begins, letting the next wait start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoadEventFrequency : MonoBehaviour
{
    public List<Frequency> frequencies;
    public float minDelaySeconds;
    public float maxDelaySeconds;
    /// <summary>
    /// Largest milestone distance, found in Awake; stays 0 when the list is empty or holds no
    /// positive distance.
    /// </summary>
    int maxDistance = 0;

    void Awake()
    {
        for (int i = 0; i < this.frequencies.Count; ++i)
        {
            if (maxDistance < this.frequencies[i].distance)
            {
                maxDistance = this.frequencies[i].distance;
            }
        }
    }

    public bool isRandomTimeEvent
    {
        get
        {
            return PlayerProfile.instance.playedSessions >= 3 || GamePlay.score > this.maxDistance;
        }
    }

    public void OnStartEvent()
    {
        this._isWaitDelayed = false;
        this._isWaitDelay = false;
    }

    /// <summary>
    /// The getter has a side effect: it stores the last reached milestone, so each milestone yields
    /// true once and must be polled. Entries are read in ascending order, since the loop stops at
    /// the first enabled one not yet reached. Example with milestones 100 and 300: at score 0 the
    /// index becomes -1, at 150 it becomes 0 and returns true once, and at 300 it returns true
    /// again.
    /// </summary>
    public bool isEnableEvent {
        get {
            if (GamePlay.state != GamePlay.State.PlayingGame) {
                return false;
            }

            if(this.isRandomTimeEvent)
            {
                return this._isWaitDelayed;
            }

            var distance = GamePlay.score;
            var result = -1;

            for (int i = 0; i < this.frequencies.Count; ++i)
            {
                Frequency f = this.frequencies[i];
                if (f.isEnabledOnThisSession == false)
                {
                    continue;
                }

                if (distance >= f.distance)
                {
                    result = i;
                }
                else
                {
                    break;
                }
            }

            var trigger = result >= 0 && this.prevEventIndex < result;
            this.prevEventIndex = result;

            return trigger;
        }
    }

    /// <summary>
    /// Starts at 0, so the first milestone only fires after a poll below it has set -1.
    /// </summary>
    int prevEventIndex = 0;

    bool _isWaitDelayed = false;
    bool _isWaitDelay = false;
    Coroutine _waitDelayRoutine;

    IEnumerator Start()
    {
        while (true)
        {
            // ожидание следующего евента
            while(this.isRandomTimeEvent == false)
            {
                yield return null;
            }                

            while (GamePlay.state == GamePlay.State.PlayingGame)
            {
                // StartCoroutine runs WaitDelay up to its wait at once, so the busy flag is
                // already set when the loop below checks it.
                this._waitDelayRoutine = StartCoroutine(WaitDelay());
                while (GamePlay.state == GamePlay.State.PlayingGame && this._isWaitDelay)
                {
                    yield return null;
                }
                // Stops the timer in case play ended mid-wait.
                this.StopCoroutine(this._waitDelayRoutine);

                if (GamePlay.state != GamePlay.State.PlayingGame)
                {
                    break;
                }

                // Holds until OnStartEvent clears the ready flag, so a new wait begins only after
                // the event has started.
                while (this._isWaitDelayed == true)
                {
                    yield return null;
                }
            }
            yield return null;
        }
    }

    IEnumerator WaitDelay()
    {
        this._isWaitDelay = true;
        this._isWaitDelayed = false;

        float seconds = this.GetDelaySeconds();
        yield return new WaitForSeconds(seconds);

        this._isWaitDelay = false;
        this._isWaitDelayed = true;
    }

    float GetDelaySeconds()
    {
        return UnityEngine.Random.Range(this.minDelaySeconds, this.maxDelaySeconds);
    }

    [System.Serializable]
    public class Frequency
    {
        public int distance;
        public bool onFirstSession;
        public bool onSecondSession;
        public bool onThirdSession;

        /// <summary>
        /// Sessions 0, 1 and 2 map to the three flags; from 3 on it is false, when the timed mode
        /// takes over anyway.
        /// </summary>
        public bool isEnabledOnThisSession
        {
            get {
                int session = PlayerProfile.instance.playedSessions;
                if (this.onFirstSession && session == 0) return true;
                if (this.onSecondSession && session == 1) return true;
                if (this.onThirdSession && session == 2) return true;
                return false;
            }
        }
    }
}
