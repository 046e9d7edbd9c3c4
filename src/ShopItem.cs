using System;
using UnityEngine;

/// <summary>
/// Something the store sells. ShopManager raises its events when the store answers a purchase of
/// it.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public event Action<ShopItem> OnItemPurchased;
    public event Action<ShopItem> OnItemPurchaseFailed;

    internal void RaiseItemPurchased()
    {
        if (OnItemPurchased != null)
        {
            OnItemPurchased(this);
        }
    }

    internal void RaiseItemPurchaseFailed()
    {
        if (OnItemPurchaseFailed != null)
        {
            OnItemPurchaseFailed(this);
        }
    }
}
