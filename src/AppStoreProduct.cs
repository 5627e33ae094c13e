/// <summary>
/// An amber pack: PriceAmount is the list price, Price the store's text (empty until the store
/// answers).
/// </summary>
public class AppStoreProduct
{
    public float PriceAmount;
    public string Price;
    public GameResources Resources;
    public string appleStoreId;
    public string googleStoreId;
}
