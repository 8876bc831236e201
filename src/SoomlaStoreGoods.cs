using Soomla.Store;

/// <summary>
/// The store's goods: the one full-game product that LicenseMng checks.
/// </summary>
public class SoomlaStoreGoods : IStoreAssets
{
    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { new VirtualGood("Full game", Singleton<LicenseMng>.Instance.PRODUCT) };
    }
}
