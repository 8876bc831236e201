using Soomla.Store;

/// <summary>
/// The licence: the game is unlocked only while the store's inventory holds the full-game product.
/// </summary>
public class LicenseMng : Singleton<LicenseMng>
{
    public readonly string PRODUCT = "full_game";

    public bool IsUnlock()
    {
        return StoreInventory.GetItemBalance(PRODUCT) > 0;
    }
}
