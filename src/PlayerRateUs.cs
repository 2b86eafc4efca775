using UnityEngine;

/// <summary>
/// Offers the store rating once the player has finished enough runs, until the store page has been
/// opened.
/// </summary>
public class PlayerRateUs : SingletonMonoBehaviour<PlayerRateUs>
{
    const string RatedKey = "PlayerRateUs_isRated";

    [SerializeField]
    int sessionsBeforeAsk = 3;

    public bool isRated
    {
        get { return CachedKeyValueStorage.GetBool(RatedKey); }
        set { CachedKeyValueStorage.SetBool(RatedKey, value); }
    }

    public bool isEnable
    {
        get
        {
            var profile = SingletonMonoBehaviour<PlayerProfile>.instance;
            return !isRated && profile && profile.playedSessions >= sessionsBeforeAsk;
        }
    }
}
