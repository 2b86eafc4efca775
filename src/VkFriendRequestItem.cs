/*
 * Fills one row of the VK friend invite list and sends an invite from its add button. SetUser
 * names the row, hides the avatar until its download finishes and restarts that download. For
 * users invited this session it turns the background yellow and hides the button, and it also
 * hides the button for users already tried since the list last loaded. An invite attempt hides the
 * button and logs a statistics event with its success flag, but only a successful send marks the
 * user as invited.
 */
using System.Collections;
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;

public class VkFriendRequestItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _avatarTexture;

    [SerializeField]
    private UIButton _addButton;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private GameObject yellowBackground;

    [SerializeField]
    private GameObject blueBackground;

    /// <summary>
    /// Static, so invited ids outlive the rows that the list recycles; an id is added only after a
    /// successful send.
    /// </summary>
    private static List<long> InvitedPlayer = new List<long>();

    private VKUser _vkUser;

    void Start()
    {
        _addButton.onClick.Add(new EventDelegate(OnAddButtonClick));
    }

    public void SetUser(VKUser vkUser)
    {
        // Reverses SetEmpty, which disables this fade and sets the alpha to zero.
        GetComponent<VkFriendsOpacityComponent>().enabled = true;
        _vkUser = vkUser;
        nameLabel.text = string.Format("{0} {1}", _vkUser.first_name, _vkUser.last_name);

        // Stays hidden until the new download succeeds, so a reused row never shows the previous
        // user's avatar.
        _avatarTexture.gameObject.SetActive(false);
        SetInvitedState(false);

        if (InvitedPlayer.Contains(_vkUser.id))
        {
            _addButton.gameObject.SetActive(false);
            SetInvitedState(true);
        }
        else
        {
            _addButton.gameObject.SetActive(true);
        }

        if (VkFriendsListComponent.TryedInvitedPlayers.Contains(_vkUser.id))
        {
            _addButton.gameObject.SetActive(false);
        }

        // Started by name, so the stop by name above halts the previous user's download.
        StopCoroutine("LoadAvatarAsync");
        StartCoroutine("LoadAvatarAsync");
    }

    private void SetInvitedState(bool invited)
    {
        blueBackground.SetActive(!invited);
        yellowBackground.SetActive(invited);
    }

    private IEnumerator LoadAvatarAsync()
    {
        using (var www = new WWW(_vkUser.photo_100))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                _avatarTexture.mainTexture = www.texture;
                _avatarTexture.gameObject.SetActive(true);
            }
        }
    }

    private void OnAddButtonClick()
    {
        StartCoroutine(AddPlayerAsync());
    }

    private IEnumerator AddPlayerAsync()
    {
        var loader = new VkSendRequestLoader();
        yield return loader.Send(VkRequestType.Invite, _vkUser.id.ToString(), "Попробуй побить мой рекорд!", Random.RandomRange(0, 10000).ToString(), "some_key", true);
        if (string.IsNullOrEmpty(loader.Error) && loader.Success)
        {
            InvitedPlayer.Add(_vkUser.id);
            SetInvitedState(true);
        }

        var success = string.IsNullOrEmpty(loader.Error) && loader.Success;
        // Recorded whatever the outcome, so the button stays hidden for this user until
        // LoadStartFriends clears the list.
        VkFriendsListComponent.TryedInvitedPlayers.Add(_vkUser.id);
        _addButton.gameObject.SetActive(false);

        StatisticsManager.LogEvent(
            StatisticsAction.InviteFriend,
            StatisticsCategory.VK,
            success.ToString(),
            0);

        yield break;
    }

    public void SetEmpty()
    {
        nameLabel.text = string.Empty;
        _avatarTexture.gameObject.SetActive(false);

        GetComponent<VkFriendsOpacityComponent>().enabled = false;
        GetComponent<UIWidget>().alpha = 0;
    }
}
