/*
 * Logs a statistics event on OnClick, using the action and category set in the inspector, an empty
 * label and the value 0.
 */
using UnityEngine;

public class ButtonStatisticsEvent : MonoBehaviour
{
    [SerializeField]
    private StatisticsCategory _eventCategory;

    [SerializeField]
    private StatisticsAction _eventAction;

    void OnClick()
    {
        StatisticsManager.LogEvent(_eventAction, _eventCategory, string.Empty, 0);
    }
}
