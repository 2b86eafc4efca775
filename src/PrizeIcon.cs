/*
 * Shows the current prize icon on a UITexture each time the object is enabled, falling back to the
 * texture the UITexture had at Awake when PlayerPrize.prizeIcon is null; ExecuteInEditMode makes
 * this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrizeIcon : MonoBehaviour
{
    [SerializeField]
    private UITexture texture;
    private Texture saveTexture;

    private void Awake()
    {
        if (!texture)
        {
            texture = GetComponent<UITexture>();
        }

        if (texture)
        {
            saveTexture = texture.mainTexture;
        }
    }

    private void OnEnable()
    {
        if (texture)
        {
            Texture t = PlayerPrize.prizeIcon;
            if (t == null)
            {
                t = saveTexture;
            }
            texture.mainTexture = t;
        }
    }
}
