/*
 * A singleton that owns one live instance of every screen prefab, plus one widget bar, and shows
 * one screen at a time. OnEnable clones each prefab inactive under the controller and registers it
 * both by prefab and by name. It then builds the widgets and selects the initial screen. Selecting
 * by name, ScreenType or component type all ends in SelectScreenByLink. That method swaps the
 * active instance, shows or hides each widget according to flags on the new screen, records a back
 * link used by PopScreen and raises onScreenSelect. Restart tears everything down and rebuilds it,
 * then reselects the screen by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// singleton class for screen control
public class ScreenController : SingletonMonoBehaviour<ScreenController> {
   
    [SerializeField]
    private IScreen _initialScreenPrefab;
    
    [SerializeField]
    private GameObject _widgetsPrefab;

    [SerializeField]
    private List<IScreen> _screens = new List<IScreen>();

    /// <summary>
    /// Keys are prefabs and values are their live clones; callers identify screens by prefab, never
    /// by instance.
    /// </summary>
    private Dictionary<IScreen, IScreen> _prefabToInstance = new Dictionary<IScreen, IScreen>();
    /// <summary>
    /// Keyed by prefab name, so two prefabs with the same name make Dictionary.Add throw during
    /// instantiation.
    /// </summary>
    private Dictionary<string, IScreen> _nameToPrefab = new Dictionary<string, IScreen>();
    /// <summary>
    /// Maps a prefab to the prefab that was current when it was last selected with back links on;
    /// this survives OnDisable, so it also survives Restart.
    /// </summary>
    private Dictionary<IScreen, IScreen> _backLinks = new Dictionary<IScreen, IScreen>();

    private bool _isInited;

    public static bool isInited {
        // Reports false when no instance exists yet.
        get { return _instance != null ? _instance._isInited : false; }
    }

    private GameObject _widgets;
    private WidgetDonut _widgetDonut;
    private WidgetScore _widgetScore;
    private WidgetBackButton _widgetBackButton;
    private WidgetQuest _widgetQuest;
    private WidgetPause _widgetPause;
    private WidgetOffer _widgetOffer;

    private IScreen _currentScreenPrefab;
    public IScreen currentScreen {
        get { return _prefabToInstance[_currentScreenPrefab]; }
    }

    public IScreen currentScreenPrefab { 
        get { return _currentScreenPrefab; } 
    }

    /// <summary>
    /// Holds the previously current prefab, and is updated on every real switch, including pops.
    /// </summary>
    public IScreen prevScreen { get; private set; }

    public WidgetQuest widgetQuest { 
        get { return _widgetQuest; } 
    }
    
    public Vector3 widgetDonutScreenPosition {
        get { return _widgetDonut.ScreenPosition; }
    }

    public event Action<IScreen> onScreenSelect;
    
    public IScreen SelectScreenByLink(IScreen screenPrefab, bool updateBackLink = true) {
        // Selecting the screen that is already current does nothing and just returns it.
        if (_currentScreenPrefab != screenPrefab) {
            // Before the first selection there is no current screen, so there is nothing to
            // deactivate.
            if (_currentScreenPrefab) {
                _prefabToInstance[_currentScreenPrefab].Deactivate();
            }
            prevScreen = _currentScreenPrefab;
            var screen = _prefabToInstance[screenPrefab];
            screen.Activate();
            _widgetDonut.SetActive(screen.showWidgetGold);
            _widgetScore.SetActive(screen.showWidgetScore);
            _widgetBackButton.SetActive(screen.showBackButton);
            _widgetPause.SetActive(screen.showWidgetPause);
            _widgetOffer.SetActive(screen.showWidgetOffer);

            // PopScreen and Restart pass false. For example, after Main, then Result, then
            // SlotMachine, the link for SlotMachine is Result; popping shows Result and keeps
            // Result's link pointing to Main, so a second pop still leads there.
            if (updateBackLink) {
                // On the very first selection this stores null as the initial screen's back link.
                _backLinks[screenPrefab] = _currentScreenPrefab;
            }
            _currentScreenPrefab = screenPrefab;
            // Raised only after _currentScreenPrefab is updated, so handlers see the new screen as
            // current.
            onScreenSelect.SafetyInvoke(screen);
        }
        return _currentScreenPrefab;
    }

    public IScreen SelectScreen(string screenName, bool updateBackLink = true) {
        // A name with no registered prefab makes the dictionary indexer throw
        // KeyNotFoundException.
        return SelectScreenByLink(_nameToPrefab[screenName], updateBackLink);
    }

    public IScreen SelectScreen(ScreenType screenType, bool updateBackLink = true) {
        return SelectScreen(ScreenTypeConverter.GetScreenName(screenType), updateBackLink);
    }

    public IScreen SelectScreen<T>(bool updateBackLink = true) where T : IScreen {
        // Searches the prefabs, not the instances, and takes the first match in dictionary order;
        // if none matches, it logs an error and returns null without changing the screen.
        foreach (var screenPrefab in _prefabToInstance.Keys) {
            var screenScript = screenPrefab.GetComponent<T>();
            if (screenScript) {
                return SelectScreenByLink(screenScript, updateBackLink);
            }
        }
        Debug.LogError("Can't find screen for " + typeof(T));
        return null;
    }

    public T GetScreen<T>() where T : Component {
        // Unlike SelectScreen<T>, this searches the live instances, so the component returned
        // belongs to the scene copy; it returns null when nothing matches.
        foreach (var screen in _prefabToInstance.Values) {
            var targetScreen = screen.GetComponent<T>();
            if (targetScreen) {
                return targetScreen;
            }
        }
        return null;
    }

    public void PopScreen() {
        var prevScreenPrefab = _backLinks[_currentScreenPrefab];
        // Passes false so that returning does not rewrite the back link of the screen being
        // returned to.
        SelectScreenByLink(prevScreenPrefab, false);
	}

    protected override void OnEnable() {
		base.OnEnable();

        // Screens must be registered before the initial selection, and the widgets must be
        // extracted before it too, because SelectScreenByLink calls SetActive on every widget
        // field.
        foreach (var screen in _screens) {
            InstantiateScreen(screen);
        }

        _widgets = Instantiate(_widgetsPrefab);
        _widgets.transform.parent = transform;
        // The camera inside the widget prefab is switched off, so that instance does not render on
        // its own.
        if (_widgets.GetComponentInChildren<Camera>()) {
            _widgets.GetComponentInChildren<Camera>().enabled = false;
        }

        _widgetDonut = ExtractWidget<WidgetDonut>(_widgets);
        _widgetScore = ExtractWidget<WidgetScore>(_widgets);

        _widgetBackButton = ExtractWidget<WidgetBackButton>(_widgets);
        _widgetQuest = ExtractWidget<WidgetQuest>(_widgets);
        _widgetPause = ExtractWidget<WidgetPause>(_widgets);
        _widgetOffer = ExtractWidget<WidgetOffer>(_widgets);
        // ExtractWidget hid the quest widget like the others, but no screen flag controls it, so
        // it is turned back on here and stays on.
        _widgetQuest.gameObject.SetActive(true);
        SelectScreenByLink(_initialScreenPrefab);
        _isInited = true;
    }

    public IScreen AddScreen(IScreen prefab) {
        _screens.Add(prefab);
        return InstantiateScreen(prefab);
    }

    /// <summary>
    /// The clone starts inactive and only SelectScreenByLink activates it; registering a prefab or
    /// name a second time makes Add throw.
    /// </summary>
    private IScreen InstantiateScreen(IScreen prefab) {
        var screen = Instantiate(prefab);
        screen.gameObject.SetActive(false);
        screen.transform.parent = transform;
        _prefabToInstance.Add(prefab, screen);
        _nameToPrefab.Add(prefab.name, prefab);
        return screen;
    }

    /// <summary>
    /// Destroys the instances and widgets and clears the prefab and name maps, but keeps _screens.
    /// As a result, screens added through AddScreen are cloned again on the next OnEnable.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();

        foreach (var screen in _prefabToInstance.Values) {
            Destroy(screen.gameObject);
        }
        _prefabToInstance.Clear();
        _nameToPrefab.Clear();
        Destroy(_widgets.gameObject);
    }

    private static T ExtractWidget<T>(GameObject root)
        where T : MonoBehaviour {

        // Any widget found starts hidden; if none is found the result is null, and later SetActive
        // calls on that field would fail.
        var w = root.GetComponentInChildren<T>();
        if (w != null) {
            w.gameObject.SetActive(false);
        }
        return w;
    }

    public void EnableBackButtonInput(bool state) {
        _widgetBackButton.enableInput = state;
    }

    public void HideBackButton() {
        _widgetBackButton.gameObject.SetActive(false);
    }

    public void ShowBackButon() {
        if (_widgetBackButton) {
            _widgetBackButton.gameObject.SetActive(true);
        }
    }

    public void ResetBackLinks() {
        _backLinks.Clear();
    }

    public void Restart() {
        // The name is read before teardown because the current instance is destroyed during the
        // disable.
        var screenName = _currentScreenPrefab.name;
        enabled = false;
        // Clearing this makes the OnEnable that follows treat the initial screen as a change, so
        // its new instance is activated even if it was the current screen before.
        _currentScreenPrefab = null;
        // Setting enabled false and then true runs OnDisable and OnEnable right away, which
        // rebuilds every instance and the widgets.
        enabled = true;

        // Returns to the screen shown before the restart without adding a back link.
        SelectScreen(screenName, false);
    }

    public void SkipAnimations() {
        SkipAnimations(currentScreen);
    }

    public void SkipAnimations(IScreen screen) {
        // A null screen is allowed; in that case only the widget animators are fast-forwarded.
        var animators = new List<Animator>();
        if (screen) {
            animators.AddRange(screen.screenAnimators);
        }
        animators.AddRange(_widgets.GetComponentsInChildren<Animator>());
        foreach (var animator in animators) {
            SkipAnimation(animator);
        }
    }

    // Fast-forwards the animator to the end of its current animation
    public static void SkipAnimation(Animator animator) {
        var timeMode = animator.GetTimeUpdateMode();
        // In manual mode the animator advances only through explicit Update calls, so the single
        // huge time step below is applied at once; the original mode is restored afterwards.
        animator.SetTimeUpdateMode(UnityEngine.Experimental.Director.DirectorUpdateMode.Manual);
        animator.Update(float.MaxValue);
        animator.SetTimeUpdateMode(timeMode);
    }
        
}
