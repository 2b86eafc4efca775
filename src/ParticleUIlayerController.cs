/*
 * Turns a UI particle emitter and its camera on or off as screens change. Awake waits for
 * ScreenController.instance, copies the serialized screen lists into name sets, saves the
 * emitter's start lifetime and subscribes to onScreenSelect. A screen in the environment set uses
 * the environment's current particle type, any other screen the serialized default. Snow starts
 * the emitter at once; any other type starts at most one shutdown coroutine that shortens live
 * particles, stops emission and later disables camera and emitter, and re-enabling cancels a
 * pending shutdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleUIlayerController : MonoBehaviour
{
    /// <summary>
    /// Extra seconds added after the saved start lifetime before the camera and emitter are
    /// switched off.
    /// </summary>
    private const float AdditionalDelayBeforeDisableCameraAndEmiter = 0.3f;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private Camera _camera;

    /// <summary>
    /// Remaining lifetime given to every live particle when a shutdown begins, so existing
    /// particles fade out faster.
    /// </summary>
    [SerializeField]
    private float _particleLifeTimeOnParticleSystemDisabling;

    [SerializeField]
    private EnvironmentParticlesType _defaultEnvParticlesType = EnvironmentParticlesType.None;

    [SerializeField]
    private List<IScreen> _screensWithEnvPartcles = new List<IScreen>();

    [SerializeField]
    private List<IScreen> _screensWithParticlesCamera = new List<IScreen>();

    private HashSet<string> _screensNamesWithEnvPartcles = new HashSet<string>();
    private HashSet<string> _screensNamesForceWithoutEnvPartcles = new HashSet<string>();
    private HashSet<string> _screensWithForceParticlesCamera = new HashSet<string>();

    private Coroutine _disableCameraAndEmitorAfterDelayRoutine = null;
    private float _defaultparticlesLifeTime;

    private void Awake()
    {
        StartCoroutine(WaitScreenControllerAndInit());
    }

    private IEnumerator WaitScreenControllerAndInit()
    {
        while (ScreenController.instance == null) yield return null;

        // Screens are matched by name later, so two list entries with the same name count as one.
        foreach (var screen in _screensWithEnvPartcles)
        {
            if (_screensNamesWithEnvPartcles.Contains(screen.name))
            {
                continue;
            }

            _screensNamesWithEnvPartcles.Add(screen.name);
        }

        foreach(var screen in _screensWithParticlesCamera)
        {
            if(_screensWithForceParticlesCamera.Contains(screen.name))
            {
                continue;
            }

            _screensWithForceParticlesCamera.Add(screen.name);
        }

        Init();
    }

    private void Init()
    {
        // Save for correct coroutine usage
        _defaultparticlesLifeTime = _particleSystem.startLifetime;

        // Subscribed only after the name sets and lifetime are ready; screen selections made
        // before this point are not received.
        ScreenController.instance.onScreenSelect += OnScreenSelect;
    }

    private void OnScreenSelect(IScreen screen)
    {
        // A null screen leaves the current particle state unchanged.
        if (screen == null)
        {
            return;
        }

        if (_screensNamesWithEnvPartcles.Contains(screen.name))
        {
            ApplyEnvParticles(EnvironmentManager.instance.currentSettings.environmentParticlesType, screen.name);
        }
        else
        {
            ApplyEnvParticles(_defaultEnvParticlesType, screen.name);
        }
    }

    private void SetParticlesCameraState(bool isActive)
    {
        _camera.enabled = isActive;
        // The emitter's layer switches between 10 and 8 together with the camera toggle.
        _particleSystem.gameObject.layer = isActive ? 10 : 8;
    }

    private void ApplyEnvParticles(EnvironmentParticlesType environmentParticlesType, string screenName)
    {
        switch (environmentParticlesType)
        {
            case EnvironmentParticlesType.Snow:
                EnableCameraAndEmitor();
                // EnableCameraAndEmitor turns the camera on, and this line turns it off again
                // unless the screen is in the forced-camera set; for example, Snow on an unlisted
                // screen leaves the emitter playing on layer 8 with the camera disabled.
                SetParticlesCameraState(_screensWithForceParticlesCamera.Contains(screenName));
                break;
            case EnvironmentParticlesType.None:
            default:
                // Repeated non-Snow selections while a shutdown is pending do not restart it, so
                // the delay counts from the first one.
                if (_disableCameraAndEmitorAfterDelayRoutine != null)
                {
                    //coorutine has been already started
                    break;
                }

                _disableCameraAndEmitorAfterDelayRoutine = StartCoroutine(DisableCameraAndEmiterAfterDelay());
                break;
        }
    }

    private IEnumerator DisableCameraAndEmiterAfterDelay()
    {
        // Snapshot of the live particles; no frame passes before SetParticles, so particleCount
        // still matches the array length in the loop.
        ParticleSystem.Particle[] allParticles = new ParticleSystem.Particle[_particleSystem.particleCount];
        _particleSystem.GetParticles(allParticles);

        for (int i = 0; i < _particleSystem.particleCount; ++i)
        {
            allParticles[i].lifetime = _particleLifeTimeOnParticleSystemDisabling;
        }

        _particleSystem.SetParticles(allParticles, _particleSystem.particleCount);

        _particleSystem.Stop();
        // The wait uses the saved start lifetime plus 0.3 s; with a lifetime of 5 the camera and
        // emitter go off 5.3 s after this point.
        yield return new WaitForSeconds(_defaultparticlesLifeTime + AdditionalDelayBeforeDisableCameraAndEmiter);

        _camera.enabled = false;
        _particleSystem.gameObject.SetActive(false);
        // Cleared last so that ApplyEnvParticles and EnableCameraAndEmitor see that no shutdown is
        // pending.
        _disableCameraAndEmitorAfterDelayRoutine = null;

    }

    private void EnableCameraAndEmitor()
    {
        // Cancels a pending shutdown so it cannot disable the emitter after it has been turned
        // back on.
        if (_disableCameraAndEmitorAfterDelayRoutine != null)
        {
            StopCoroutine(_disableCameraAndEmitorAfterDelayRoutine);
            _disableCameraAndEmitorAfterDelayRoutine = null;
        }

        _camera.enabled = true;
        // Restores the start lifetime saved in Init.
        _particleSystem.startLifetime = _defaultparticlesLifeTime;
        _particleSystem.gameObject.SetActive(true);
        _particleSystem.Play();
    }
}
