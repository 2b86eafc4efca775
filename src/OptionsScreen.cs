/*
 * Drives an options panel: Start wires every button click, the sound and music buttons flip the
 * flags held by SoundManager and MusicManager, and LateUpdate redraws the on/off indicator objects
 * from those flags each frame. The social block with the vk-named fields is refreshed every frame
 * in Update from the SocialFacebook instance returned by SocialHelper, showing the login button or
 * the profile. Google sign-in state is re-read on enable, on focus gain, on pause and after a
 * sign-in callback, switching between the achievements and sign-in buttons.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class OptionsScreen : IScreen
{
    [Header("Sound")]
    [SerializeField]
    private UIButton soundBtn;

    [SerializeField]
    private GameObject soundOn;

    [SerializeField]
    private GameObject soundOff;

    [Header("Music")]
    [SerializeField]
    private UIButton musicBtn;

    [SerializeField]
    private GameObject musicOn;

    [SerializeField]
    private GameObject musicOff;

    [Header("Social")]
    [SerializeField]
    private GameObject vkContainer;

    [SerializeField]
    private UIButton vkLoginButton;

    [SerializeField]
    private GameObject vkProfileContainer;

    [SerializeField]
    private UIButton vkLogoutButton;

    [SerializeField]
    private UITexture vkAvatarTexture;

    [SerializeField]
    private UILabel vkProfileLabel;

    [SerializeField]
    private UIButton vkInviteFriendsButton;

    [Header("Google")]
    [SerializeField]
    private UIButton achievementsBtn;

    [SerializeField]
    private UIButton signInGoogleBtn;

    [Header("Language")]
    [SerializeField]
    private UIButton languageBtn;

    private string _loadedVkUserId;

    private void Start()
    {
        soundBtn.onClick.Add(new EventDelegate(OnSoundClick));
        musicBtn.onClick.Add(new EventDelegate(OnMusicClick));
        vkLoginButton.onClick.Add(new EventDelegate(OnVkLoginClick));
        vkLogoutButton.onClick.Add(new EventDelegate(OnVkLogoutClick));
        achievementsBtn.onClick.Add(new EventDelegate(onAchievementClick));
        signInGoogleBtn.onClick.Add(new EventDelegate(onSignInClick));
        vkInviteFriendsButton.onClick.Add(new EventDelegate(OnInviteFriendsButtonClick));

        // LocaleContainer.IsWorking is read once here, so a later change does not show or hide the
        // language button until the object starts again.
        languageBtn.gameObject.SetActive(LocaleContainer.IsWorking);
        languageBtn.onClick.Add(new EventDelegate(() => { ScreenController.instance.SelectScreen<ChooseLanguageScreen>(true); }));
    }

    private void OnInviteFriendsButtonClick()
    {
        SocialFacebook facebook = SocialHelper.Get<SocialFacebook>();
        facebook.InviteFriends();
    }

    private void OnEnable()
    {
        CheckGooglePlayStatus();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            CheckGooglePlayStatus();
        }
    }

    /// <summary>
    /// Runs when the app goes into pause; the return to the app is covered by OnApplicationFocus.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CheckGooglePlayStatus();
        }
    }

    private void Update()
    {
        SocialFacebook vkManager = SocialHelper.Get<SocialFacebook>();

        // A missing or destroyed SocialFacebook converts to false, and then both the login button
        // and the profile are hidden.
        if (vkManager)
        {
            vkLoginButton.gameObject.SetActive(!vkManager.IsSignIn());
            // The profile needs both a sign-in and an avatar texture, so a signed-in user whose
            // avatar is not yet there sees neither the login button nor the profile.
            vkProfileContainer.gameObject.SetActive(vkManager.IsSignIn() && vkManager.Avatar());
            vkAvatarTexture.mainTexture = vkManager.Avatar();
            vkProfileLabel.text = vkManager.UserName();
        }
        else
        {
            vkLoginButton.gameObject.SetActive(false);
            vkProfileContainer.gameObject.SetActive(false);
        }
    }

    private void CheckGooglePlayStatus()
    {
        SocialHelper googlePlayManager = SocialHelper.instance;

        // When SocialHelper.instance is missing, both Google buttons keep whatever state they
        // already had.
        if (googlePlayManager)
        {
            achievementsBtn.gameObject.SetActive(googlePlayManager.isSignIn);
            signInGoogleBtn.gameObject.SetActive(!googlePlayManager.isSignIn);
        }
    }

    private void onSignInClick()
    {
        SocialHelper.instance.SignIn(onSignIn);
    }

    private void onSignIn(bool success)
    {
        // The success flag is not inspected; the buttons are simply rebuilt from the current
        // sign-in state.
        CheckGooglePlayStatus();
    }

    private void onAchievementClick()
    {
        SocialHelper.instance.ShowAchievementsUI();
    }

    private void OnVkLoginClick()
    {
        SocialFacebook vkManager = SocialHelper.Get<SocialFacebook>();
        vkManager.ForceSignIn();
    }

    private void OnVkLogoutClick()
    {
        SocialFacebook vkManager = SocialHelper.Get<SocialFacebook>();
        vkManager.SignOut();
    }

    private void OnMusicClick()
    {
        // The flag is flipped before the effect is chosen, so turning music on plays
        // MenuSoundEnable and turning it off plays MenuSoundDisable.
        MusicManager.IsMusicEnable = !MusicManager.IsMusicEnable;
        SoundEffect s = MusicManager.IsMusicEnable ? SoundEffect.MenuSoundEnable : SoundEffect.MenuSoundDisable;
        SoundManager.instance.PlaySfx2D(s, false);
    }

    private void OnSoundClick()
    {
        SoundManager.IsSoundEnable = !SoundManager.IsSoundEnable;
        SoundEffect s = SoundManager.IsSoundEnable ? SoundEffect.MenuSoundEnable : SoundEffect.MenuSoundDisable;
        SoundManager.instance.PlaySfx2D(s, false);
    }

    /// <summary>
    /// Runs every frame, so a flag changed elsewhere is also reflected here, not only changes made
    /// through these buttons.
    /// </summary>
    private void LateUpdate()
    {
        soundOn.SetActive(SoundManager.IsSoundEnable);
        soundOff.SetActive(!SoundManager.IsSoundEnable);
        musicOn.SetActive(MusicManager.IsMusicEnable);
        musicOff.SetActive(!MusicManager.IsMusicEnable);
    }
}
