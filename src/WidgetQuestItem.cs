/*
 * Holds one quest display slot, tagged in the inspector with the State it serves and the animator
 * parameter that WidgetQuest toggles for it. Its description and icon accessors tolerate an
 * unassigned label or texture: reads return empty or null, and writes are ignored. Show toggles
 * only the inner root object.
 */
using UnityEngine;

public class WidgetQuestItem : Widget
{
    public enum State
    {
        /// <summary>
        /// Idle is the default value, so a WidgetQuest starts in Idle before any Show call.
        /// </summary>
        Idle,
        Progress,
        Complete,
        Timer

    }

    [SerializeField]
    State _state;

    [SerializeField]
    GameObject _root;

    [SerializeField]
    UILabel _descriptionTxt;

    [SerializeField]
    string _animatorParam;

    [SerializeField]
    UISprite _progress;

    [SerializeField]
    UITexture _icon;

    public State state
    {
        get
        {
            return _state;
        }
    }

    public string animatorParam
    {
        get
        {
            return _animatorParam;
        }
    }

    public UISprite progress
    {
        get
        {
            return _progress;
        }
    }

    public string descriptionTxt
    {
        get
        {
            return _descriptionTxt == null ? string.Empty : _descriptionTxt.text;
        }
        set
        {
            if (_descriptionTxt != null)
            {
                _descriptionTxt.text = value;
            }
        }
    }

    public Texture iconTexture
    {
        get
        {
            return _icon ? _icon.mainTexture : null;
        }
        set
        {
            if (_icon)
            {
                _icon.mainTexture = value;
            }
        }
    }

    public void Show(bool state)
    {
        _root.SetActive(state);
    }
}
