/*
 * Writes a leaderboard row's name, place and score into labels, or clears them. The place label
 * and the score dot are optional, and a negative place clears the place and hides the dot. Numbers
 * use the "N0" format, so 12345 shows with group separators and no decimals.
 */
using UnityEngine;

public class LeaderBoardUserStats : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel placeLabel;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private GameObject scoreDotObject;

	public void SetEmpty()
	{
		nameLabel.text = string.Empty;
		if (placeLabel != null)
		{
			placeLabel.text = string.Empty;
		}
		scoreLabel.text = string.Empty;
		if(scoreDotObject)
		{
			scoreDotObject.SetActive(false);
		}
	}

	public void SetStat(string name, int place, int score)
	{
		nameLabel.text = name;
		if (placeLabel != null)
		{
			if (place >= 0)
			{
				if (scoreDotObject)
				{
					scoreDotObject.SetActive(true);
				}
				placeLabel.text = place.ToString("N0");
			}
			else
			{
				if (scoreDotObject)
				{
					scoreDotObject.SetActive(false);
				}
				placeLabel.text = string.Empty;
			}
		}
		scoreLabel.text = score.ToString("N0");
	}
}
