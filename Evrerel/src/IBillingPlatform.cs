/// <summary>
/// Billing backend: query item details, purchase by item ID, restore purchases.
/// </summary>
public interface IBillingPlatform
{
    void getItemDetail(string itemID);
    void purchaseItem(string itemID);
    void restoreItems();
}
