/*
 * Shows the VK friend invite list with a loading and retry popup around it. ShowFriendsListAsync
 * hides the list panel, starts the first-page load and polls the list's IsLoading at each frame
 * end. If Error is set, it offers a retry that reruns the same coroutine; otherwise it shows the
 * panel and hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;

public class VkFriendsRequestScreen : IScreen
{
    private const float _delayBeforeShowLoadingPopupSeconds = 0.15f;

    [Header("loading popup")]
    [SerializeField]
    private LeaderBoardLoadingPopup _loadingPopup;

    [Header("Frineds list")]
    [SerializeField]
    private VkFriendsListComponent _friendsListComponent;

    [SerializeField]
    private UIPanel _friendsListPanel;

    private void OnEnable()
    {
        StartCoroutine(ShowFriendsListAsync());
        // Failures on later pages and missing users arrive through this callback rather than
        // through Error.
        _friendsListComponent.OnError = OnFriendsListLoadingError;
        _loadingPopup.Reset();
    }

    private void OnFriendsListLoadingError()
    {
        _friendsListPanel.alpha = 0;
        _loadingPopup.ShowRetry(() => { StartCoroutine(ShowFriendsListAsync()); });
    }

    private IEnumerator ShowFriendsListAsync()
    {
        _friendsListPanel.alpha = 0;
        StartCoroutine(_friendsListComponent.LoadStartFriends());

        // The popup appears only if loading lasts longer than 0.15 seconds, so a fast load never
        // shows it.
        yield return new WaitForSeconds(_delayBeforeShowLoadingPopupSeconds);
        if (_friendsListComponent.IsLoading)
        {
            _loadingPopup.ShowLoading();
        }

        while (_friendsListComponent.IsLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!string.IsNullOrEmpty(_friendsListComponent.Error))
        {
            _loadingPopup.ShowRetry(() => { StartCoroutine(ShowFriendsListAsync()); });
            yield break;
        }

        _friendsListPanel.alpha = 1;
        _loadingPopup.Hide();
    }
}
