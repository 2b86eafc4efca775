using UnityEngine;

/// <summary>
/// An entry of the car store's carousel: the title shown under it, whether it is sold in the store,
/// and what choosing it does.
/// </summary>
public class Store3DItem : MonoBehaviour
{
    [SerializeField][Localized]
    private string title = string.Empty;

    [SerializeField]
    private bool _canBuyInStore = true;

    public string Title { get { return title; } }

    public bool canBuyInStore
    {
        get { return _canBuyInStore; }
        set { _canBuyInStore = value; }
    }

    /// <summary>
    /// Cars are chosen through the store screen's own buttons; the special items override this.
    /// </summary>
    public virtual void OnClickItem()
    {
    }
}
