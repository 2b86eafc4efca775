/*
 * Sets the attached label, once at Awake, to the user name held by SocialHelper.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class PlayerNameLabel : MonoBehaviour
{
    void Awake()
    {
        var label = GetComponent<UILabel>();
        label.text = SocialHelper.instance.userName;
    }
}
