using UnityEngine;

/// <summary>
/// One instance per type: set in OnEnable, cleared in OnDisable, and looked up in the scene on
/// first use when nothing has been enabled yet.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    protected virtual void OnEnable()
    {
        _instance = this as T;
    }

    protected virtual void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
