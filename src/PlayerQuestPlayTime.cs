using UnityEngine;

/// <summary>
/// Play time quest: seconds spent in runs, added up over all runs.
/// </summary>
public class PlayerQuestPlayTime : PlayerQuest
{
    [SerializeField]
    int _limit = 300;

    [SerializeField, Localized]
    string _description = "Stay on the road";

    float _time;

    public override int limit
    {
        get { return _limit; }
    }

    public override string description
    {
        get { return _description; }
    }

    /// <summary>
    /// Whole seconds are added as they pass; the part of a second left at the end of a run is kept
    /// for the next run.
    /// </summary>
    void Update()
    {
        if (GamePlay.state != GamePlay.State.PlayingGame || GamePlay.isPaused)
        {
            return;
        }

        _time += Time.deltaTime;
        if (_time >= 1f)
        {
            int seconds = (int)_time;
            _time -= seconds;
            AddProgress(seconds);
        }
    }
}
