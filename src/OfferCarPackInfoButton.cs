/*
 * On click, stores the configured pack type in the static CarPackListScreen.showType before
 * ScreenController selects that screen.
 */
using UnityEngine;

public class OfferCarPackInfoButton : MonoBehaviour
{
    [SerializeField]
    CarPackListScreen.PackType type;

    [SerializeField]
    UIButton infoBtn;


    void Awake()
    {
        infoBtn.onClick.Add(new EventDelegate(onInfoClick));
    }

    void onInfoClick()
    {
        CarPackListScreen.showType = type;
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<CarPackListScreen>();
    }
}
