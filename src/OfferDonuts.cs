/*
 * Runs a timed donut offer whose state is kept in CachedKeyValueStorage: the start time, a count
 * of games played and whether a car was unlocked. Each game start made once the car condition
 * holds raises the count, and unlocking a car sets the flag. When no offer is running and both
 * conditions hold, the timer starts at the current UTC time. secondAvailable counts down from the
 * configured limit. When it reaches zero, LateUpdate clears all the stored state, so the
 * conditions must be met again.
 */
using UnityEngine;
using System;

public class OfferDonuts : SingletonMonoBehaviour<OfferDonuts>
{
    [SerializeField]
    bool cheatActivation;

    [Header("Timer")]
    [SerializeField]
    int secondsLimit;

    [SerializeField]
    int minutesLimit;

    [SerializeField]
    int hoursLimit;

    [SerializeField]
    int daysLimit;


    int _playedTimes
    {
        get { return CachedKeyValueStorage.GetInt("OfferDonuts_playedTimes"); }
        set { CachedKeyValueStorage.SetInt("OfferDonuts_playedTimes", value); }
    }

    bool _unlockedAtLeastOneCar
    {
        get { return CachedKeyValueStorage.GetBool("OfferDonuts_unlockedAtLeastOneCar"); }
        set { CachedKeyValueStorage.SetBool("OfferDonuts_unlockedAtLeastOneCar", value); }
    }

    long startOfferSeconds
    {
        get { return CachedKeyValueStorage.GetLong("OfferDonuts_startSeconds"); }
        set { CachedKeyValueStorage.SetLong("OfferDonuts_startSeconds", value); }
    }

    int totalSecondsOfferAvailable
    {
        get
        {
            // E.g. 30 s, 5 min, 2 h and 1 day give 30 + 300 + 7200 + 86400 = 93930 seconds.
            return secondsLimit + 60 * minutesLimit + 3600 * hoursLimit + 86400 * daysLimit;
        }
    }

    bool _prevIsAvailable = false;

    [Header("Show conditions")]
    [SerializeField]
    bool needUnlockCar = true;

    [SerializeField]
    int levelsPlayedRepeatCount = 5;

    /// <summary>
    /// A count of zero never qualifies, even when levelsPlayedRepeatCount is zero or negative.
    /// </summary>
    bool isPlayedRequiredTimes { get { return _playedTimes > 0 && _playedTimes >= levelsPlayedRepeatCount; } }
    bool isUnlockedCar { get { return needUnlockCar ? _unlockedAtLeastOneCar : true; } }

    public bool isAvailable { get { return secondAvailable > 0; } }

    public long secondAvailable
    {
        get
        {
            // The result is the configured total minus the time elapsed since the stored start,
            // clamped at zero; e.g. a total of 3600 with 600 s elapsed gives 3000.
            var availableSecond = totalSecondsOfferAvailable - (int)DateTime.UtcNow.Subtract(DateTime.FromBinary(startOfferSeconds)).TotalSeconds;
            if (availableSecond < 0)
                availableSecond = 0;
            return availableSecond;
        }
    }

    void Awake()
    {
        // When no offer is running at startup, the stored count and car flag are cleared too, not
        // only the start time.
        if (!isAvailable)
            StopOffer();
    }

    protected override void OnEnable()
    {
        GamePlay.OnChangeState += OnChangeState;
        PlayerProfile.OnUnlockCar += OnUnlockCar;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        GamePlay.OnChangeState -= OnChangeState;
        PlayerProfile.OnUnlockCar -= OnUnlockCar;
        base.OnDisable();
    }

    void OnChangeState(GamePlay.State state)
    {
        // Only game starts that happen while the car condition holds are counted.
        if (state == GamePlay.State.PlayingGame && isUnlockedCar)
        {
            _playedTimes++;
            CheckOfferState();
        }
    }

    void OnUnlockCar(string car)
    {
        _unlockedAtLeastOneCar = true;
        CheckOfferState();
    }

    void CheckOfferState()
    {
        // A running offer is left alone, so its timer keeps the original start.
        if (isAvailable)
            return;           

        if (isUnlockedCar && isPlayedRequiredTimes)
            StartOfferTimer();
    }

    void StartOfferTimer()
    {
        startOfferSeconds = System.DateTime.UtcNow.ToBinary();
    }

    public void StopOffer()
    {
        _playedTimes = 0;
        _unlockedAtLeastOneCar = false;
        startOfferSeconds = 0;
    }

    public string OfferTimerToString()
    {
        var result = String.Empty;
        var time = TimeSpan.FromSeconds(secondAvailable);

        // A non-zero hour count selects the long form, e.g. 3725 s gives 01:02:05, while 125 s
        // gives 02:05.
        if (time.Hours > 0)
            result = String.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds); 
        else
            result = String.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds); // hide hours if 0

        return result;
    }

    void LateUpdate()
    {
        // Acts only when availability flips. A flip to unavailable clears the stored state, which
        // ends the offer, and a flip to available is only recorded.
        if (_prevIsAvailable == isAvailable)
            return;

        _prevIsAvailable = isAvailable;

        if (!_prevIsAvailable)
            StopOffer();
    }
}
