/*
 * A prize screen that spends donuts to unlock a car. Awake connects both Again buttons to one spin
 * handler and both Next buttons to one close handler. A spin asks PlayerPrize.OpenCarForDonuts for
 * a car. If it gets none, it closes the screen. Otherwise it plays a slot or an open-car
 * animation, renders the car into a texture and shows its title. Next selects the last car won,
 * restarts gameplay if it is waiting and pops back to the previous screen. Repaint shows either
 * the Again button or the lock, depending on whether enough donuts remain.
 */
using System.Collections;
using UnityEngine;

public class SlotMachineScreen : IScreen {
    [SerializeField]
    private UIButton NextButton;
    [SerializeField]
    private UIButton AgainButton;
    [SerializeField]
    private UIButton AgainBigButton;

    [SerializeField]
    private UIButton NextBigButton;
    [SerializeField, Space(5)]
    private GameObject AgainLock;

    [SerializeField]
    private UILabel carNameTxt;
    [SerializeField]
    private UITexture carTexture;

    private string _carNameCached;
    
    private CarCameraUI carCameraUI { get { return CarCameraUIHolder.Get(CarCameraUI.ScreenType.SlotMachine); } }

    private bool _inited;

    #region Unity lifecycle
    void Awake() {
        AgainButton.onClick.Add(new EventDelegate(OnAgainButtonClick));
        AgainBigButton.onClick.Add(new EventDelegate(OnAgainButtonClick));
        NextButton.onClick.Add(new EventDelegate(OnNextButtonClick));
        NextBigButton.onClick.Add(new EventDelegate(OnNextButtonClick));
    }

    void Start() {
        _inited = true;
        Repaint();
    }

	/// <summary>
	/// When donutsForPrize is zero or less, a spin starts as soon as the screen activates, without
	/// any button press.
	/// </summary>
	protected override void OnActivateStart() {
		if (PlayerPrize.donutsForPrize <= 0) {
			OnAgainButtonClick();
		}
	}
    #endregion

    #region Input methods
    private void OnNextButtonClick() {
        // If no car has been won on this screen instance yet, the current car selection stays as
        // it is.
        if (!string.IsNullOrEmpty(_carNameCached)) {
            SingletonMonoBehaviour<PlayerProfile>.instance.SelectCar(_carNameCached, true);
        }
        if (GamePlay.state == GamePlay.State.WaitingPlayingGame) {
            SingletonMonoBehaviour<GamePlay>.instance.Restart();
        }
        BackScreen();
    }
    #endregion

    private void BackScreen() {
        SingletonMonoBehaviour<ScreenController>.instance.PopScreen();
    }

    private void OnAgainButtonClick() {
        // The coroutine is started by name so that it can be stopped by name; pressing Again again
        // cancels any spin still running and starts a new one.
        StopCoroutine("_OnAgainButtonClick");
        StartCoroutine("_OnAgainButtonClick");
    }

    private IEnumerator _OnAgainButtonClick() {
        // Read before OpenCarForDonuts is called, so the animation choice reflects whether a
        // specific car was pending before opening.
        var needAnim = string.IsNullOrEmpty(PlayerPrize.needOpenCar);
        var carName = PlayerPrize.OpenCarForDonuts();
        if (string.IsNullOrEmpty(carName)) {
            Debug.LogError("SlotMachineScreen not available car!!! close slot machine");
            OnNextButtonClick();
        } else {
            _carNameCached = carName;
            // Plays "action" when no specific car was pending, and "opencar" otherwise.
            screenAnimators[0].SetTrigger(needAnim ? "action" : "opencar");
            // Steps the first screen animator one second forward immediately, before the 0.1
            // second wait.
            screenAnimators[0].Update(1);
            yield return new WaitForSeconds(0.1f);
            // The car camera is on only for this single render and is turned off straight after.
            carCameraUI.Enable();
            carTexture.mainTexture = carCameraUI.RenderCarToTexture(_carNameCached, carTexture.width, carTexture.height);
            carCameraUI.Disable();
            carNameTxt.text = SingletonMonoBehaviour<PlayerCarLibrary>.instance.GetTitle(_carNameCached);
            Repaint();
        }

    }

    /// <summary>
    /// Before Start has run, the first Repaint is left to Start, so OnEnable skips it.
    /// </summary>
    private void OnEnable() {
        if (_inited) {
            Repaint();
        }
    }

    private void Repaint() {
        // Any car camera left on is turned off whenever the screen is repainted.
        if (carCameraUI != null) {
            carCameraUI.Disable();
        }
        AgainButton.gameObject.SetActive(PlayerPrize.isEnoughDonuts);
        AgainLock.SetActive(!PlayerPrize.isEnoughDonuts);
    }
}
