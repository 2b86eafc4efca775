/*
 * Fills the attached label once, at Awake, with the title of the car selected in the player
 * profile.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CarNameLabel : MonoBehaviour
{
    void Awake()
    {
        var label = GetComponent<UILabel>();
        label.text = SingletonMonoBehaviour<PlayerCarLibrary>.instance.GetTitle (SingletonMonoBehaviour<PlayerProfile>.instance.SelectedCar);
    }
}
