/*
 * Fills a wrapping NGUI list with leaderboard rows from a user sequence. SetUsers stores the
 * sequence and rebuilds the list at once only if the object is active; otherwise OnEnable rebuilds
 * it later. Rows are hidden with alpha 0 while the wrap content resets, filled through
 * OnInitializeItem, then shown again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;

public class LeaderBoardListNames : MonoBehaviour
{
	[SerializeField]
	private UIWrapContent usersListGrid;
	[SerializeField]
	private GameObject userPanelPrefab;

	[SerializeField]
	private UIScrollView scrollView;

	private IEnumerable<VkUserWithLevel> usersInfo;

	private GameObject topElement;
	private GameObject botElement;
	private int ElementInList = 12;

	private void Start()
	{
		if (usersInfo == null)
		{//Set empty.
			Array.ForEach(GetComponentsInChildren<LeaderBoardUserStats>(true), a => a.SetEmpty());
		}


	}

	public void SetUsers(IEnumerable<VkUserWithLevel> users)
	{
		usersInfo = users;
		if(gameObject.activeSelf)
		{
			UpdateUsersList();
		}
	}

	private void UpdateUsersList()
	{
		HidePlayers();

		// A minIndex of -2 - count lets the list scroll down through real indices 0 to -(count+2):
		// index 0 is a blank row, -1 to -count are users, and the rest are blank. For 3 users,
		// minIndex is -5, and indices -4 and -5 come out empty.
		usersListGrid.minIndex = -2 - usersInfo.Count();
		usersListGrid.onInitializeItem = OnInitializeItem;
		usersListGrid.ResetChildPositions();
		usersListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

		ShowPlayers();

		scrollView.enabled = true;
		scrollView.ResetPosition();
		// Scrolling is enabled first so the reset runs on an active view, then left on only when
		// there are more than 12 users.
		scrollView.enabled = usersInfo.Count() > ElementInList;
	}

	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(realIndex == 0)
		{//Empty element.
			go.GetComponent<LeaderBoardUserStats>().SetEmpty();
		}
		else
		{
			// Negative real indices map to users: -1 is the first user, shown as place 1.
			var userIndex = Mathf.Abs(realIndex) - 1;
			if (userIndex < usersInfo.Count())
			{
				var userInfoTmp = usersInfo.ElementAt(userIndex);

				go.GetComponent<LeaderBoardUserStats>().SetStat(string.Format("{0}. {1} {2}", userIndex+1, userInfoTmp.FirstName, userInfoTmp.LastName), userIndex + 1, userInfoTmp.Score);
			}
			else
			{
				go.GetComponent<LeaderBoardUserStats>().SetEmpty();
			}
		}
	}

	private void OnEnable()
	{
		// Before the first SetUsers there is nothing to list; Start leaves the rows empty.
		if (usersInfo != null)
		{
			UpdateUsersList();
		}
	}

	private void OnDisable()
	{
		usersListGrid.onInitializeItem = null;
		HidePlayers();
	}

	private void HidePlayers()
	{
		for (int i = 0; i < usersListGrid.transform.childCount; i++)
		{
			var child = usersListGrid.transform.GetChild(i);
			child.GetComponent<UIWidget>().alpha = 0;
		}
	}


	private void ShowPlayers()
	{
		for (int i = 0; i < usersListGrid.transform.childCount; i++)
		{
			var child = usersListGrid.transform.GetChild(i);
			if (child == topElement || child == botElement)
			{
				continue;
			}
			child.GetComponent<UIWidget>().alpha = 1;
		}
	}
}
