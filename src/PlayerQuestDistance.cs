using UnityEngine;

/// <summary>
/// Distance quest: the score gained during runs, added up over all runs.
/// </summary>
public class PlayerQuestDistance : PlayerQuest
{
    [SerializeField]
    int _limit = 5000;

    [SerializeField, Localized]
    string _description = "Drive the distance";

    int _lastScore;

    public override int limit
    {
        get { return _limit; }
    }

    public override string description
    {
        get { return _description; }
    }

    /// <summary>
    /// Adds the score gained since the last frame; the run's score starts again from zero.
    /// </summary>
    void Update()
    {
        if (GamePlay.state != GamePlay.State.PlayingGame)
        {
            _lastScore = 0;
            return;
        }

        int score = GamePlay.score;
        if (score > _lastScore)
        {
            AddProgress(score - _lastScore);
        }
        _lastScore = score;
    }
}
