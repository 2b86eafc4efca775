/*
 * Sends an invite or a request to a friend by passing the work to the VkManagerComponent coroutine
 * that matches the request type. Its status callback copies the outcome into Success and the
 * manager's Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VkSendRequestLoader
{
	public string Error { get; private set; }
	public bool Success { get; private set; }

	public IEnumerator Send(VkRequestType vkRequestType, string sendedUserId, string text, string uniqueName, string key, bool separate)
	{
		// Error and Success are not cleared here, so they hold the last callback's values.
		switch (vkRequestType)
		{
			case VkRequestType.Invite: 
				yield return VkManagerComponent.Instance.InviteFriend(sendedUserId, text, uniqueName, key, status =>
				{
					Success = status;
					Error = VkManagerComponent.Instance.Error;
				});
				break;
			case VkRequestType.Request:
				yield return VkManagerComponent.Instance.RequestFriend(sendedUserId, text, uniqueName, key, status =>
				{
					Success = status;
					Error = VkManagerComponent.Instance.Error;
				});
				break;
			// Because Send is an iterator, this exception is thrown when the coroutine first runs,
			// not when Send is called.
			default: throw new NotImplementedException("Haven't implementation for: " + vkRequestType.ToString());
		}
	}
}
