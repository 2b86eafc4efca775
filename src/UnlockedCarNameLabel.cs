/*
 * Sets the attached label, once at Awake, to the title of the car most recently unlocked in the
 * player profile.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UnlockedCarNameLabel : MonoBehaviour
{
    void Awake()
    {
        var label = GetComponent<UILabel>();
        label.text = SingletonMonoBehaviour<PlayerCarLibrary>.instance.GetTitle(SingletonMonoBehaviour<PlayerProfile>.instance.LastUnlockedCar);
    }
}
