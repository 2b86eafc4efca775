using UnityEngine;

/// <summary>
/// Lane change quest: counts left and right moves made during runs.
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

    void Update()
    {
        var input = SingletonMonoBehaviour<PlayerInput>.instance;
        if (GamePlay.state != GamePlay.State.PlayingGame || !input)
        {
            return;
        }

        var currentEvent = input.currentEvent;
        if (currentEvent == PlayerInputEvent.MoveLeft || currentEvent == PlayerInputEvent.MoveRight)
        {
            AddProgress(1);
        }
    }
}
