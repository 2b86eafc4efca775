/*
 * Pill road event that only announces itself: the warning plays its sound and shows the pill
 * widget, while start and stop do nothing here.
 */
using UnityEngine;

public class PillRoadEventManager : RoadEventManagerAbstract {
    override protected StatisticsAction statisticsAction {
        get { return StatisticsAction.MeetingPill; }
    }

    override protected void OnEventStart() {

    }

    override protected void OnEventStoped() {

    }

    override protected void OnWarningMessage() {
        SoundManager.instance.PlaySfx2D(SoundEffect.WarningPill);
        WidgetWarning.Show(WidgetWarningType.Pill);
    }
}
