using UnityEngine;

/// <summary>
/// Lane change quest: counts the lane changes GamePlay reports during runs.
/// </summary>
public class PlayerQuestMoveBySide : PlayerQuest
{
    [SerializeField]
    int _limit = 100;

    [SerializeField, Localized]
    string _description = "Change lanes";

    public override int limit
    {
        get { return _limit; }
    }

    public override string description
    {
        get { return _description; }
    }

    void OnEnable()
    {
        GamePlay.OnMoveSides += OnMoveSides;
    }

    void OnDisable()
    {
        GamePlay.OnMoveSides -= OnMoveSides;
    }

    void OnMoveSides()
    {
        AddProgress(1);
    }
}
