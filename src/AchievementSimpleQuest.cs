/*
 * Marker type for the simple achievement that quest completion finds by type.
 */
using UnityEngine;

public class AchievementSimpleQuest : AchievementSimple
{

}
