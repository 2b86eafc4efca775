/*
 * Leaderboard screen that picks one of three states every frame from the sign-in status and the
 * friend-score loader: sign-in needed, loading, or showing the board. SetState shows the login
 * button or the board, plays the board animator and drives the loading popup. A coroutine started
 * on enable waits for sign-in, loads friend scores, passes them to the board, then waits for
 * sign-out before loading again. Buttons forward login, group join and friend invites to the
 * social helper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderBoardScreen : IScreen
{

    private enum LeaderBoardScreenState
    {
        NeedSignIn,
        ShowLoading,
        ShowLeaderBoards,
    }

    const float _delayBeforeShowLoadingPopupSeconds = 0.15f;

    const string AnimatorLeaderBoardOnTriggerKey = "on";
    const string AnimatorLeaderBoardOffTriggerKey = "off";
    const string AnimatorVkButtonsIsOnKey = "on";
    const string AnimatorVkJoinIsOnTriggerKey = "IsOn";    

    [SerializeField]
    private LeaderBoardLoadingPopup loadingPopup;

    [SerializeField]
    [Header("leaderboard")]
    private LeaderBoardVkBoard vkLeaderBoard;

    [SerializeField]
    private Animator leaderBoardAnimator;

    [SerializeField]
    private ScreenInput leaderBoardScreenInput;

    [SerializeField]
    private UIButton leaderboardGlobalButton;

    [SerializeField]
    private UIButton leaderboardFriendsButton;

    [SerializeField]
    private GameObject leaderboardContainer;

    [Header("vk")]
    [SerializeField]
    private UIButton vkLoginButton;

    [SerializeField]
    private Animator vkButtonsAnimator;
    
    [SerializeField]
    private UIButton vkRequestFriendButton;

    [SerializeField]
    private UIButton vkRequestFriendBigButton;

    [Header("Vk join groups")]
    [SerializeField]
    private UIButton vkJoinGamesVkGroupButon;

    [SerializeField]
    private int idGroupVkGames;
    
    [SerializeField]
    private UIButton vkJoinOurVkGroupButon;

    [SerializeField]
    private int idOurVkGames;

    [SerializeField]
    private Animator animatorvkJoinGamesVkGroup;

    [SerializeField]
    private Animator animatorvkJoinOurGroup;

    [Header("Vk confirm join our group")]
    [SerializeField]
    private UIButton vkJoinOurConfirmButton;

    [SerializeField]
    private UIButton vkJoinOurUnConfirmButton;

    [Header("Vk confirm join vk group")]
    [SerializeField]
    private UIButton vkJoinVkGamesConfirmButton;

    [SerializeField]
    private UIButton vkJoinVkGamesUnConfirmButton;

    private LeaderBoardScreenState currentState;
    /// <summary>
    /// Replaced on each load. Update reads isLoading and SetState reads noFriends from whichever
    /// loader is current.
    /// </summary>
    private FBFriendsScoreDataLoader fbFriendsScoreDataLoader = new FBFriendsScoreDataLoader();

    private bool isSignIn
    {
        get
        {
            return SocialHelper.Get<SocialFacebook>().IsSignIn();
        }
    }

    private void Start()
    {
        vkLoginButton.onClick.Add(new EventDelegate(OnButtonFacebookLoginClick));

        vkJoinOurVkGroupButon.onClick.Add(new EventDelegate(OnButtonVkJoinOurGroupClick));

        vkRequestFriendButton.onClick.Add(new EventDelegate(OnButtonVkFriendsRequestClick));
        vkRequestFriendBigButton.onClick.Add(new EventDelegate(OnButtonVkFriendsRequestClick));
        
        leaderboardGlobalButton.gameObject.SetActive(false);
        leaderboardFriendsButton.gameObject.SetActive(false);

        vkJoinGamesVkGroupButon.gameObject.SetActive(false);
    }

    private void OnButtonVkFriendsRequestClick()
    {
        SocialHelper.Get<SocialFacebook>().InviteFriends();
    }

    private void OnButtonVkJoinOurGroupClick()
    {
        SocialHelper.Get<SocialFacebook>().JoinToGroup();
    }

    private void OnButtonFacebookLoginClick()
    {
        SocialHelper.Get<SocialFacebook>().ForceSignIn();
    }

    private void OnEnable()
    {
        // Reset screen state.
        SetState(currentState);

        SetFacebookButtonsVisible(true);

        // Stopped by name before starting, since a coroutine started by string can only be stopped
        // by string. This keeps a single loader loop running.
        StopCoroutine("LoadFriendsData");
        StartCoroutine("LoadFriendsData");
    }

    /// <summary>
    /// After a load the loop idles until sign-out, so there is one load per sign-in while the
    /// screen stays enabled.
    /// </summary>
    IEnumerator LoadFriendsData()
    {
        while (true)
        {
            while (!isSignIn)
            {
                yield return null;
            }

            fbFriendsScoreDataLoader = new FBFriendsScoreDataLoader();
            yield return fbFriendsScoreDataLoader.Load();

            vkLeaderBoard.SetUsers(fbFriendsScoreDataLoader.friendsData);

            while (isSignIn)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Polls every frame but calls SetState only when the state changes, so the animators and popup
    /// aren't retriggered each frame.
    /// </summary>
    private void Update()
    {
        LeaderBoardScreenState screenState;
        if (!isSignIn)
        {
            screenState = LeaderBoardScreenState.NeedSignIn;
        }
        else
        {
            if(fbFriendsScoreDataLoader.isLoading)
            {
                screenState = LeaderBoardScreenState.ShowLoading;
            }
            else
            {
                screenState = LeaderBoardScreenState.ShowLeaderBoards;
            }
        }

        if (currentState != screenState)
        {
            SetState(screenState);
        }
    }

    private void SetState(LeaderBoardScreenState screenState)
    {
        currentState = screenState;

        vkLoginButton.gameObject.SetActive(currentState == LeaderBoardScreenState.NeedSignIn);
        vkLeaderBoard.gameObject.SetActive(currentState == LeaderBoardScreenState.ShowLeaderBoards);

        // The big invite button appears only in the board state, and only when the loader reports
        // no friends.
        vkRequestFriendBigButton.gameObject.SetActive(currentState == LeaderBoardScreenState.ShowLeaderBoards && fbFriendsScoreDataLoader.noFriends);

        // All triggers are cleared first so an on or off queued by a previous state can't fire
        // after the new one.
        AnimatorUtils.ResetAllTriggers(leaderBoardAnimator);
        leaderBoardAnimator.SetTrigger(currentState == LeaderBoardScreenState.ShowLeaderBoards 
            ? AnimatorLeaderBoardOnTriggerKey 
            : AnimatorLeaderBoardOffTriggerKey);

        if (currentState == LeaderBoardScreenState.ShowLoading)
        {
            loadingPopup.ShowLoading();
        }
        else 
        {
            // Any state other than loading resets the popup, which leaves it hidden with retry
            // off.
            loadingPopup.Reset();
        }
    }
        
    private void SetFacebookButtonsVisible(bool visible)
    {
        // Show hide main vk buttons when player signin.
        vkButtonsAnimator.SetBool(AnimatorVkButtonsIsOnKey, visible);
    }        
    
}
