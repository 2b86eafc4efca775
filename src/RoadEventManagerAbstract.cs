/*
 * Base for road events. Init sets running, starts music and calls the warning hook, then waits a
 * configured delay before calling OnEventStart. Stop cancels that pending start, calls
 * OnEventStoped and stops the music. Clearing running from true logs one statistic for the event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class RoadEventManagerAbstract : MonoBehaviour {
    [SerializeField] bool _isNeedWaitCompleteBeforeNextEvent = false;
    [SerializeField] float _delaySecondsBetweenWarningMessageAndEventStart = 0;

    public bool IsNeedWaitCompleteBeforeNextEvent
    {  get { return this._isNeedWaitCompleteBeforeNextEvent;  }
        protected set { this._isNeedWaitCompleteBeforeNextEvent = value; }
    }

    public void Init()
    {
        this.running = true;
        StartCoroutine(this.InitAsync());

        MusicManager.StartMusicRoadEvent(this);
    }

    public void Stop()
    {
        this.running = false;
        StopAllCoroutines();
        this.OnEventStoped();

        MusicManager.StopMusicRoadEvent(this);
    }

    IEnumerator InitAsync()
    {
        OnWarningMessage();
        yield return new WaitForSeconds(this._delaySecondsBetweenWarningMessageAndEventStart);

        OnEventStart();
    }

    bool _running;

    protected abstract void OnWarningMessage();
    protected abstract void OnEventStart();
    protected abstract void OnEventStoped();

    protected virtual int statisticsValue
    {
        // Default statistic: 100 if the player car is dead when running is cleared, else 0.
        get { return GamePlay.playerCar.IsDead ? 100 : 0; }
    }

    protected abstract StatisticsAction statisticsAction { get; }

    public bool running
    {
        get {
            return this._running;
        }
        protected set
        {
            // Only a true-to-false change logs, so stopping an idle event or clearing twice logs
            // nothing.
            if (this._running == true && value == false)
            {
                this.LogEventStatistic();
            }

            this._running = value;
        }
    }

    void LogEventStatistic()
    {
        long val = this.statisticsValue;

        StatisticsManager.LogEvent(this.statisticsAction, StatisticsCategory.RoadEvent, string.Empty, val);
    }
}
