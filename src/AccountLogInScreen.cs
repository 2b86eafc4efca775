/*
 * Shows a sign-in prompt once shaders are warmed up. It leaves for the main screen when the
 * Facebook social wrapper reports a signed-in state, or when the player taps the later button.
 * Each enable restarts a coroutine that reveals the buttons, polls the sign-in flag every frame,
 * and hides the buttons again before navigating away.
 */
using System.Collections;
using UnityEngine;

public class AccountLogInScreen : IScreen
{
    private const string AnimatorIsShowButtonsKey = "show_buttons";

    [SerializeField]
    private UIButton loginBtn;

    [SerializeField]
    private UIButton laterBtn;

    [SerializeField]
    private Animator _screenAnimator;

    private bool isSignIn
    {
        get { return SocialHelper.Get<SocialFacebook>().IsSignIn(); }
    }

    private void Start()
    {
        loginBtn.onClick.Add(new EventDelegate(OnButonLoginClick));
        laterBtn.onClick.Add(new EventDelegate(OnButtonLaterClick));
    }

    private void OnEnable()
    {
        // Stopping by name first keeps a second enable from running two copies of the polling
        // loop.
        StopCoroutine("WaitShaderWarmUpAndSignIn");
        StartCoroutine("WaitShaderWarmUpAndSignIn");
    }

    private IEnumerator WaitShaderWarmUpAndSignIn()
    {
        yield return ShaderLibrary.WaitAwakeAndWarmapAsync();

        SetButtonsVisibility(true);

        // The login button only requests sign-in, so this per-frame check is what reacts when
        // sign-in succeeds.
        while (!isSignIn)
        {
            yield return null;
        }

        SetButtonsVisibility(false);
        NavigateFrom();
    }

    private void SetButtonsVisibility(bool visibility)
    {
        _screenAnimator.SetBool(AnimatorIsShowButtonsKey, visibility);
        // Every visibility change plays the transition sound, on show as well as on hide.
        SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.MenuTransition, false);
    }

    public void OnButtonLaterClick()
    {
        NavigateFrom();
    }

    public void OnButonLoginClick()
    {
        SocialHelper.Get<SocialFacebook>().ForceSignIn();
    }

    private void NavigateFrom()
    {
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<MainScreen>(false);

        // When no car is selected yet, the slot machine screen is selected after the main screen.
        if(SingletonMonoBehaviour<PlayerProfile>.instance.SelectedCar == null)
        {
            SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<SlotMachineScreen>(true);
        }
    }
}
