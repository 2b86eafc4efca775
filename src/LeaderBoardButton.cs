/*
 * Opens the leaderboard screen when the collider on this object is clicked.
 */
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class LeaderBoardButton : MonoBehaviour
{
    private void OnClick()
    {
        ScreenController.instance.SelectScreen<LeaderBoardScreen>(true);
    }
}
