/*
 * Base for UI screens that shows and hides a screen through its animators, its NGUI panel depth
 * and an input flag, and holds inspector switches that say which shared widgets and camera the
 * screen wants. Activate turns the object on, raises its depth, accepts input and applies the
 * music volume, then queues a short coroutine. Deactivate lowers the depth, blocks input, plays
 * the out animation and turns the object off once the first animator has finished. Both use one
 * coroutine slot, so a new switch cancels one that is still pending.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class IScreen : MonoBehaviour
{

    /// <summary>
    /// Depth for the shown screen and for a screen going away, so the shown one draws above.
    /// </summary>
    private const int forwardDepth = 1;
    private const int backDepth = 0;

    [SerializeField] protected bool _enablePlayerCamera;
    [SerializeField] protected bool _showWidgetGold;
    [SerializeField] protected bool _showWidgetScore;
    [SerializeField] protected bool _showBackButton;
    [SerializeField] protected bool _showQuestInfo;
    [SerializeField] protected bool _showWidgetPause;
    [SerializeField] protected bool _showWidgetOffer;

    [SerializeField] protected List<Animator> _screenAnimators = new List<Animator>();
    [SerializeField][Range(0f, 1f)] protected float musicVolume = 1f;
    public List<Animator> screenAnimators { get { return _screenAnimators; } }
    public bool enablePlayerCamera { get { return _enablePlayerCamera; } }
    public bool showWidgetGold { get { return _showWidgetGold; } }
    public bool showWidgetScore { get { return _showWidgetScore; } }
    public bool showBackButton { get { return _showBackButton; } }
    public bool showQuestInfo { get { return _showQuestInfo; } }
    public bool showWidgetPause { get { return _showWidgetPause; } }
    public bool showWidgetOffer { get { return _showWidgetOffer; } }

    /// <summary>
    /// Adds the component on first use when it is missing, so callers never get null. The engine's
    /// own null test is used, since GetComponent may return a fake-null object in the editor.
    /// </summary>
    public ScreenInput input { get { var c = GetComponent<ScreenInput>(); return c ? c : gameObject.AddComponent<ScreenInput>(); } }
    public SoundByEvent sound { get { var c = GetComponent<SoundByEvent>(); return c ? c : gameObject.AddComponent<SoundByEvent>(); } }

    private static readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
    private static readonly int animatorOutHash = Animator.StringToHash("out");
    private static readonly int animatorInHash = Animator.StringToHash("in");

    /// <summary>
    /// Strips the "(Clone)" suffix Unity adds to instantiated copies, so the logged screen name
    /// matches the prefab's name.
    /// </summary>
    public string name { get { return base.name.Replace("(Clone)", string.Empty); } }

    private Coroutine switchCoroutine;
    private bool activated;

    /// <summary>
    /// If Deactivate follows Activate within one fixed update, the pending _Activate is stopped,
    /// and activated stays false if it was false. No out animation then plays.
    /// </summary>
    private void StartSwitchCoroutine(IEnumerator enumerator)
    {
        if (switchCoroutine != null)
            StopCoroutine(switchCoroutine);
        switchCoroutine = StartCoroutine(enumerator);
    }

    private void SetDepth(int depth)
    {
        var uiPanel = GetComponent<UIPanel>();
        if (!uiPanel)
            uiPanel = GetComponentInChildren<UIPanel>() ?? GetComponentInParent<UIPanel>();
        if (uiPanel)
            uiPanel.depth = depth;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        OnActivateStart();
        SetDepth(forwardDepth);
        input.inputAccept = true;

        MusicManager.musicVolume = musicVolume;

        // Skipped when the screen is already activated, so calling Activate again doesn't replay
        // the entrance.
        if (!activated)
        {
            _screenAnimators.ForEach(a => a.SetTrigger(animatorInHash));
            _screenAnimators.ForEach(a => a.ResetTrigger(animatorOutHash));
        }
        StartSwitchCoroutine(_Activate());
    }

    protected virtual void OnActivateStart()
    {
    }

    private IEnumerator _Activate()
    {
        yield return _waitForFixedUpdate;
        activated = true;
        sound.OnActivate();
        StatisticsManager.LogScreen(name);
    }

    public void Deactivate()
    {
        OnDeactivateStart();
        StartSwitchCoroutine(_Deactivate());
    }

    protected virtual void OnDeactivateStart()
    {
    }

    private IEnumerator _Deactivate()
    {
        SetDepth(backDepth);
        input.inputAccept = false;
        if (activated)
        {
            activated = false;
            _screenAnimators.ForEach(a => a.SetTrigger(animatorOutHash));
            _screenAnimators.ForEach(a => a.ResetTrigger(animatorInHash));
            // Evaluates the animators with zero time so the out trigger is processed before the
            // wait below checks the state.
            _screenAnimators.ForEach(a => a.Update(0));
            sound.OnDeactivate();
            // Only the first animator is awaited, until it leaves any transition and its layer 0
            // state reaches normalizedTime 1. With no animators the object is hidden at once.
            if (_screenAnimators.Count > 0)
            {
                var animator = _screenAnimators[0];
                while (animator.IsInTransition(0) || animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    yield return _waitForFixedUpdate;
                }
            }
        }
        gameObject.SetActive(false);
    }

}
