/*
 * Keeps the score and top-score labels in step with the game, rewriting a label only when its
 * value changes.
 */
using UnityEngine;

public class WidgetScore : Widget
{
	[SerializeField]
	private UILabel _labelScore;

	[SerializeField]
	private UILabel _labelTopScore;

	/// <summary>
	/// Starting at -1 makes the first LateUpdate write both labels for any non-negative value.
	/// </summary>
	int _score = -1;
	int _topScore = -1;

	void LateUpdate()
	{
		SetScore(GamePlay.score);
		SetTopScore(PlayerProfile.instance.TopScore);
	}

	void SetScore(int score)
	{
		if (score != _score)
		{
			_labelScore.text = score.ToString();
			_score = score;
		}
	}

	void SetTopScore(int topScore)
	{
		if (topScore != _topScore)
		{
			_labelTopScore.text = topScore.ToString();
			_topScore = topScore;
		}
	}
}
