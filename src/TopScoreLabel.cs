/*
 * Sets the attached label, once at Awake, to the player profile's top score as text.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TopScoreLabel : MonoBehaviour
{
    void Awake()
    {
        var label = GetComponent<UILabel>();
        label.text = SingletonMonoBehaviour<PlayerProfile>.instance.TopScore.ToString();
    }
}
