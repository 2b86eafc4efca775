/// <summary>
/// Store item that restores the player's earlier purchases.
/// </summary>
public class RestorePurchaseItem : Store3DItem
{
    public override void OnClickItem()
    {
        InAppStore.RestorePurchases();
    }
}
