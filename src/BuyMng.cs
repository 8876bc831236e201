using UnityEngine;
using Soomla.Store;

/// <summary>
/// Runs one store flow through Soomla: a purchase of a product, or a restore when the product is empty. Its waiting
/// screen is up while the flow runs; the flow stops when the store's answer to it comes.
/// </summary>
public class BuyMng : MonoBehaviour
{
    #region Members

    public static BuyMng Instance;

    public IWaiting uiWait;

    bool m_bRunning;

    #endregion

    #region Monobehaviour

    void Awake()
    {
        Instance = this;
    }

    #endregion

    #region Public methods

    public void Launch(string strProduct)
    {
        m_bRunning = true;
        uiWait.Play();
        if (strProduct == string.Empty)
        {
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreFinished;
            SoomlaStore.RestoreTransactions();
        }
        else
        {
            StoreEvents.OnMarketPurchase += OnPurchaseEnd;
            StoreEvents.OnMarketPurchaseCancelled += OnPurchaseEnd;
            StoreInventory.BuyItem(strProduct);
        }
    }

    public bool IsStopped()
    {
        return !m_bRunning;
    }

    #endregion

    #region Store events

    void OnPurchaseEnd(VirtualGood good)
    {
        Stop();
    }

    void OnRestoreFinished(bool bSuccess)
    {
        Stop();
    }

    void Stop()
    {
        StoreEvents.OnMarketPurchase -= OnPurchaseEnd;
        StoreEvents.OnMarketPurchaseCancelled -= OnPurchaseEnd;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreFinished;
        uiWait.Exit();
        m_bRunning = false;
    }

    #endregion
}
