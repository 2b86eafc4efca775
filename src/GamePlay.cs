using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Owns one run: the player's car, score and progress, the run's state, and the reset of the world
/// pieces between runs. Restart rebuilds the world and waits for the tap; the tap starts the run; the
/// crash and the car coming to rest end it and open the screen that follows.
/// </summary>
public class GamePlay : SingletonMonoBehaviour<GamePlay>
{
    public enum State
    {
        Inactive,
        WaitingPlayingGame,
        PlayingGame,
        PlayingTrafficAccidentEffect,
        WaitingRestart
    }

    public static event Action<State> OnChangeState;
    public static event Action OnMoveSides;

    public static State state { get; private set; }
    public static PlayerCar playerCar { get; private set; }
    public static int score { get; private set; }
    public static float progress { get; private set; }
    public static float speedFactor { get; private set; }
    public static bool isBestResult { get; private set; }

    private static bool _isPaused;
    private static PlayerCamera _playerCamera;

    /// <summary>
    /// The game time stops while paused.
    /// </summary>
    public static bool isPaused
    {
        get { return _isPaused; }
        set
        {
            _isPaused = value;
            Time.timeScale = value ? 0f : 1f;
        }
    }

    public static PlayerCamera playerCamera
    {
        get
        {
            if (_playerCamera == null)
            {
                _playerCamera = FindObjectOfType<PlayerCamera>();
            }
            return _playerCamera;
        }
    }

    public int brakesPenaltyOnCount = 3;
    public float brakesPenaltyTimeout = 1f;

    // Score units per metre driven; ScoreToDistance is its inverse.
    [SerializeField] private float scorePerMeter = 1f;
    [SerializeField] private AnimationCurve trafficDensityByScore = AnimationCurve.Linear(0f, 1f, 3000f, 3f);
    [SerializeField] private AnimationCurve laneSwitchProbabilityByScore = AnimationCurve.Linear(0f, 0.1f, 3000f, 0.4f);

    private float _startZ;

    public static float ScoreToDistance(int score)
    {
        return instance != null ? score / instance.scorePerMeter : score;
    }

    private void Awake()
    {
        state = State.Inactive;
        playerCar = null;
        _playerCamera = null;
        score = 0;
        progress = 0f;
        speedFactor = 1f;
        isBestResult = false;
        isPaused = false;
    }

    private void Start()
    {
        Restart();
    }

    /// <summary>
    /// Resets the world and puts a new car on the road; the caller selects the screen afterwards.
    /// </summary>
    public void Restart()
    {
        isPaused = false;
        StopAllCoroutines();
        SetState(State.Inactive);

        if (TrafficGenerator.instance) TrafficGenerator.instance.Reset();
        if (RoadEventsGenerator.instance) RoadEventsGenerator.instance.Reset();
        if (OpponentGenerator.instance) OpponentGenerator.instance.Reset();

        // The new car is created before the old one goes, so traffic and road events always find
        // a car.
        var oldCar = playerCar;
        playerCar = CreateCar();
        if (oldCar != null)
        {
            Destroy(oldCar.gameObject);
        }

        if (Road.instance) Road.instance.Reset();
        if (EnvironmentManager.instance) EnvironmentManager.instance.Reset();

        score = 0;
        progress = 0f;
        speedFactor = 0f;
        isBestResult = false;
        _startZ = playerCar != null ? playerCar.transform.position.z : 0f;
        UpdateTraffic();

        StartCoroutine(WaitCarReady());
    }

    private PlayerCar CreateCar()
    {
        var profile = PlayerProfile.instance;
        string carName = profile.SelectedCar;
        if (profile.useRandomCar)
        {
            var unlocked = PlayerCarLibrary.instance.CarsPrefabs.FindAll(a => !profile.IsCarLocked(a.name));
            if (unlocked.Count > 0)
            {
                carName = unlocked[UnityEngine.Random.Range(0, unlocked.Count)].name;
            }
        }
        return carName != null ? PlayerCarLibrary.instance.CreateCar(carName) : null;
    }

    /// <summary>
    /// The world along the road is rebuilt once the camera has followed the new car back to the
    /// start; the car spends these first frames Inactive, where it takes its cruise speed, then the
    /// game waits for the tap.
    /// </summary>
    private IEnumerator WaitCarReady()
    {
        yield return null;
        if (RoadRenderer.instance) RoadRenderer.instance.Reset();
        if (StaticSceneGenerator.instance) StaticSceneGenerator.instance.Reset();
        if (LampPostGenerator.instance) LampPostGenerator.instance.Reset();
        yield return null;
        SetState(State.WaitingPlayingGame);
    }

    public void NotifyUserTapToPlay()
    {
        if ((state != State.WaitingPlayingGame && state != State.Inactive) || playerCar == null)
        {
            return;
        }
        StopAllCoroutines();
        score = 0;
        progress = 0f;
        speedFactor = 1f;
        isBestResult = false;
        isPaused = false;
        _startZ = playerCar.transform.position.z;
        UpdateTraffic();
        ScreenController.instance.SelectScreen(ScreenType.Gameplay);
        SetState(State.PlayingGame);
    }

    private void FixedUpdate()
    {
        if (playerCar == null || (state != State.PlayingGame && state != State.Inactive))
        {
            return;
        }
        // The car's rigidbody keeps Z frozen in these states, so the run moves it forward here.
        var carController = playerCar.GetComponent<CarController>();
        playerCar.transform.position += Vector3.forward * carController.Speed * speedFactor * Time.deltaTime;
    }

    private void Update()
    {
        if (state != State.PlayingGame || playerCar == null)
        {
            return;
        }
        progress += Time.deltaTime;
        score = Mathf.Max(score, (int)((playerCar.transform.position.z - _startZ) * scorePerMeter));
        UpdateTraffic();
    }

    private void UpdateTraffic()
    {
        if (TrafficGenerator.instance)
        {
            TrafficGenerator.instance.TrafficDensity = trafficDensityByScore.Evaluate(score);
            TrafficGenerator.instance.LaneSwitchProbability = laneSwitchProbabilityByScore.Evaluate(score);
        }
    }

    public void NotifyMoveSides()
    {
        OnMoveSides.SafetyInvoke();
    }

    public void NotifyHitEnemy()
    {
    }

    public void NotifyPlayerDamage()
    {
    }

    /// <summary>
    /// The fatal hit: acts once, and only during the run.
    /// </summary>
    public void NotifyTrafficAccident()
    {
        if (state != State.PlayingGame)
        {
            return;
        }
        if (TrafficGenerator.instance) TrafficGenerator.instance.TrafficDensity = 0f;
        SetState(State.PlayingTrafficAccidentEffect);
    }

    /// <summary>
    /// Called every frame once the crashed car rests; the first call ends the run, records it and
    /// opens the next screen as BestScreen.NextScreen would.
    /// </summary>
    public void NotifyCarStopped()
    {
        if (state != State.PlayingTrafficAccidentEffect)
        {
            return;
        }
        var profile = PlayerProfile.instance;
        isBestResult = score > profile.TopScore;
        if (isBestResult)
        {
            profile.TopScore = score;
        }
        profile.playedSessions++;
        profile.Save();
        SetState(State.WaitingRestart);

        var screens = ScreenController.instance;
        if (isBestResult)
        {
            screens.SelectScreen<BestScreen>();
        }
        else if (PlayerQuestGift.instance.isEnableGift)
        {
            screens.SelectScreen<QuestCompleteScreen>();
        }
        else
        {
            screens.SelectScreen<ResultScreen>();
        }
    }

    private static void SetState(State newState)
    {
        state = newState;
        OnChangeState.SafetyInvoke(newState);
    }
}
