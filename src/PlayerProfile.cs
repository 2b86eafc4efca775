using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state: donuts, best score, played sessions, the unlocked and selected cars and
/// the sound settings. Every value lives in CachedKeyValueStorage; a true "save" argument flushes it
/// at once.
/// </summary>
public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile>
{
    private const string DonutsKey = "profile_donuts";
    private const string TopScoreKey = "profile_top_score";
    private const string PlayedSessionsKey = "profile_played_sessions";
    private const string SelectedCarKey = "profile_selected_car";
    private const string UseRandomCarKey = "profile_use_random_car";
    private const string UnlockedCarsKey = "profile_unlocked_cars";
    private const string LastUnlockedCarKey = "profile_last_unlocked_car";
    private const string SoundKey = "profile_sound";
    private const string MusicKey = "profile_music";

    public static event Action<int> OnChangeDonuts;
    public static event Action<string> OnUnlockCar;

    public int Donuts
    {
        get { return CachedKeyValueStorage.GetInt(DonutsKey); }
    }

    public int TopScore
    {
        get { return CachedKeyValueStorage.GetInt(TopScoreKey); }
        set { CachedKeyValueStorage.SetInt(TopScoreKey, value); }
    }

    public int playedSessions
    {
        get { return CachedKeyValueStorage.GetInt(PlayedSessionsKey); }
        set { CachedKeyValueStorage.SetInt(PlayedSessionsKey, value); }
    }

    /// <summary>
    /// Null until the player has chosen a car.
    /// </summary>
    public string SelectedCar
    {
        get
        {
            var car = CachedKeyValueStorage.GetString(SelectedCarKey);
            return string.IsNullOrEmpty(car) ? null : car;
        }
    }

    public bool useRandomCar
    {
        get { return CachedKeyValueStorage.GetBool(UseRandomCarKey); }
    }

    public string LastUnlockedCar
    {
        get { return CachedKeyValueStorage.GetString(LastUnlockedCarKey); }
    }

    public bool Sound
    {
        get { return CachedKeyValueStorage.GetBool(SoundKey, true); }
        set { CachedKeyValueStorage.SetBool(SoundKey, value); }
    }

    public bool Music
    {
        get { return CachedKeyValueStorage.GetBool(MusicKey, true); }
        set { CachedKeyValueStorage.SetBool(MusicKey, value); }
    }

    /// <summary>
    /// Counts only the library's cars, so it never exceeds the number of cars shown.
    /// </summary>
    public int UnlockedCarCount
    {
        get
        {
            var unlocked = UnlockedCars();
            return PlayerCarLibrary.instance.CarsPrefabs.FindAll(a => unlocked.Contains(a.name)).Count;
        }
    }

    public bool ExistLockedCar
    {
        get { return NumLockedCarsForQuiz() > 0; }
    }

    /// <summary>
    /// A player with no car yet gets the first prize for free; one who has a car but none selected
    /// drives the car last unlocked.
    /// </summary>
    private void Start()
    {
        if (UnlockedCars().Count == 0)
        {
            PlayerPrize.donutsForPrize = 0;
        }
        else if (SelectedCar == null)
        {
            SelectCar(LastUnlockedCar);
        }
    }

    public void ChangeDonuts(int delta, bool save)
    {
        CachedKeyValueStorage.SetInt(DonutsKey, Donuts + delta);
        if (save)
        {
            Save();
        }
        OnChangeDonuts.SafetyInvoke(delta);
    }

    public void SelectCar(string car, bool save = false)
    {
        CachedKeyValueStorage.SetString(SelectedCarKey, car);
        if (save)
        {
            Save();
        }
    }

    public void UseRandomCar(bool use)
    {
        CachedKeyValueStorage.SetBool(UseRandomCarKey, use);
    }

    /// <summary>
    /// True for any name that is not unlocked, unknown names included.
    /// </summary>
    public bool IsCarLocked(string carName)
    {
        return !UnlockedCars().Contains(carName);
    }

    /// <summary>
    /// Unlocking an unlocked car changes nothing and raises no event.
    /// </summary>
    public void UnlockCar(string carName, bool save)
    {
        var unlocked = UnlockedCars();
        if (unlocked.Contains(carName))
        {
            return;
        }
        unlocked.Add(carName);
        CachedKeyValueStorage.SetString(UnlockedCarsKey, string.Join(",", unlocked.ToArray()));
        CachedKeyValueStorage.SetString(LastUnlockedCarKey, carName);
        if (save)
        {
            Save();
        }
        OnUnlockCar.SafetyInvoke(carName);
    }

    /// <summary>
    /// Unlocks one of the locked cars that can be won, or returns null when none is left.
    /// </summary>
    public string UnlockRandomCar(bool save)
    {
        var candidates = LockedCarsForQuiz();
        if (candidates.Count == 0)
        {
            return null;
        }
        var carName = candidates[UnityEngine.Random.Range(0, candidates.Count)].name;
        UnlockCar(carName, save);
        return carName;
    }

    public int NumLockedCarsForQuiz()
    {
        return LockedCarsForQuiz().Count;
    }

    public void Save()
    {
        CachedKeyValueStorage.Flush();
    }

    private List<PlayerCar> LockedCarsForQuiz()
    {
        var unlocked = UnlockedCars();
        return PlayerCarLibrary.instance.CarsPrefabs.FindAll(a => a.canWinInQuiz && !unlocked.Contains(a.name));
    }

    private List<string> UnlockedCars()
    {
        var value = CachedKeyValueStorage.GetString(UnlockedCarsKey);
        return string.IsNullOrEmpty(value) ? new List<string>() : new List<string>(value.Split(','));
    }
}
