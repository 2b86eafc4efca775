/*
 * Friend invite and request as enumerators that a caller runs as coroutines, each given an
 * Action<bool> callback; Error holds text.
 */
using System;
using System.Collections;

public interface IVkManager
{
    string Error { get; }
    IEnumerator InviteFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited);
    IEnumerator RequestFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited);
}
