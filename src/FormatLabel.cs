/*
 * Writes a localized format string into the sibling UILabel: the format goes through
 * LocaleContainer.Process and is then filled by string.Format with one value or several.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FormatLabel : MonoBehaviour
{
    [TextArea(1, 5), Localized]
    [SerializeField]
    string format;

    UILabel label
    {
        get
        {
            return GetComponent<UILabel>();
        }
    }

    public string text
    {
        get
        {
            // Returns the formatted label text, not the value last assigned.
            return label.text;
        }
        set
        {
            label.text = string.Format(LocaleContainer.Process(format), value);
        }
    }

    public void SetText(params object[] objects) 
    {
        label.text = string.Format(LocaleContainer.Process(format), objects);
    }
}
