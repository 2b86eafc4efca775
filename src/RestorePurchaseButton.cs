/*
 * Button handler that asks the store to restore earlier purchases.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class RestorePurchaseButton : MonoBehaviour {
    void OnClick()
    {
        Debug.LogWarning("RestorePurchaseButton click!");

        InAppStore.RestorePurchases();


    }

}
