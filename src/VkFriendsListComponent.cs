/*
 * Loads the VK friends to invite in pages of 300 and feeds them to a recycling NGUI wrap grid.
 * LoadStartFriends resets all state, fetches the first page, sizes the grid from the reported
 * total and resets the scroll view. The grid then calls OnInitializeItem for each visible row,
 * which maps the row to a user, fills or blanks it, and starts LoadMoreFriends as rows near the
 * end of what is loaded. The owning screen reads IsLoading and Error to drive its popups. OnError
 * is raised only by later-page failures and missing users.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using System.Linq;
using UnityEngine;

public class VkFriendsListComponent : MonoBehaviour
{
    private const int LoadingFriendsCount = 300;

    public static List<long> TryedInvitedPlayers = new List<long>();

    [SerializeField]
    private UIWrapContent usersListGrid;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIPanel scrollPanel;

    private bool _isLoading;

    /// <summary>
    /// Threshold for the scroll view, which is enabled only when more users than this are loaded.
    /// </summary>
    private int ElementInList = 11;

    private string _error;

    private int _offset;

    private IEnumerable<VKUser> _vkUsers;

    private int _totalCount;

    public Action OnError;

    public bool IsLoading
    {
        get
        {
            return _isLoading;
        }

        private set
        {
            _isLoading = value;
        }
    }

    public string Error
    {
        get
        {
            return _error;
        }

        private set
        {
            _error = value;
        }
    }

    public IEnumerator LoadStartFriends()
    {
        // Clears the tried-invite ids and stops any later-page load still running from a previous
        // list.
        TryedInvitedPlayers = new List<long>();
        IsLoading = true;
        StopCoroutine("LoadMoreFriends");

        Error = null;
        _offset = 0;
        _totalCount = 0;

        _vkUsers = new List<VKUser>();

        var vkRequestFriendsLoader = new VkAppFriendsLoader();
        // A failure here only sets Error, which the caller polls; OnError is not raised.
        yield return vkRequestFriendsLoader.Load(VkRequestType.Invite, LoadingFriendsCount, _offset);
        if (!string.IsNullOrEmpty(vkRequestFriendsLoader.Error))
        {
            Error = vkRequestFriendsLoader.Error;
            IsLoading = false;
            yield break;
        }

        _vkUsers = _vkUsers.Concat(vkRequestFriendsLoader.VkUserList);
        _totalCount = vkRequestFriendsLoader.TotalFriedsCount;
        // Row 0 is a blank row and users sit at negative indices, so the range runs down to -1 -
        // total; for 300 friends, minIndex is -301.
        usersListGrid.minIndex = -1 - _totalCount;
        usersListGrid.onInitializeItem = OnInitializeItem;
        _offset += _vkUsers.Count();

        scrollView.ResetPosition();
        yield return new WaitForEndOfFrame();

        usersListGrid.ResetChildPositions();

        yield return new WaitForEndOfFrame();
        scrollView.ResetPosition();

        scrollView.enabled = _vkUsers.Count() > ElementInList;

        IsLoading = false;

        yield return new WaitForFixedUpdate();
    }

    private IEnumerator LoadMoreFriends()
    {
        // Nothing is left to fetch once every reported friend is loaded.
        if (_offset == _totalCount)
        {
            yield break;
        }

        IsLoading = true;
        var vkRequestFriendsLoader = new VkAppFriendsLoader();
        yield return vkRequestFriendsLoader.Load(VkRequestType.Invite, LoadingFriendsCount, _offset);
        if (!string.IsNullOrEmpty(vkRequestFriendsLoader.Error))
        {
            Error = vkRequestFriendsLoader.Error;
            if (OnError != null)
            {
                OnError();
            }

            IsLoading = false;
            yield break;
        }

        _vkUsers = _vkUsers.Concat(vkRequestFriendsLoader.VkUserList);
        // The offset becomes the loaded count, so the next page starts after the last user
        // received.
        _offset = _vkUsers.Count();

        IsLoading = false;
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (realIndex == 0)
        {
            go.GetComponent<VkFriendRequestItem>().SetEmpty();
        }
        else
        {
            // realIndex -1 maps to user 0 and -300 maps to user 299; any index past the reported
            // total gets a blank row.
            var index = Mathf.Abs(realIndex) - 1;
            if (index >= _totalCount)
            {
                go.GetComponent<VkFriendRequestItem>().SetEmpty();
                return;
            }

            // Fetches the next page once the row is within 150 users of the loaded end, half of a
            // 300-user page, unless a page is still loading. Started by name, so LoadStartFriends
            // can stop it.
            if (index >= _offset - 150 && !IsLoading)
            {
                StartCoroutine("LoadMoreFriends");
            }

            VKUser user = null;
            try
            {
                // ElementAt walks the chain of concatenated pages; an out-of-range index is logged
                // and treated as a missing user.
                user = _vkUsers.ElementAt(index);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            // A missing user blanks the row and raises OnError, which makes the screen hide the
            // list and offer a retry.
            if (user == null)
            {
                if (OnError != null)
                {
                    OnError();
                }

                go.GetComponent<VkFriendRequestItem>().SetEmpty();
                return;
            }

            go.GetComponent<VkFriendRequestItem>().SetUser(user);
        }
    }

    private void HidePlayers()
    {
        for (int i = 0; i < usersListGrid.transform.childCount; i++)
        {
            var item = usersListGrid.transform.GetChild(i);
            item.GetComponent<UIWidget>().alpha = 0;
        }
    }

    private void ShowPlayers()
    {
        for (int i = 1; i < usersListGrid.transform.childCount; i++)
        {
            var item = usersListGrid.transform.GetChild(i);
            item.GetComponent<UIWidget>().alpha = 1;
        }
    }

    void OnDisable()
    {
    }
}
