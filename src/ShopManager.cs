using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The shop: the characters of the scene and the coin packs, sold through the device's store
/// (AndroidPlugin with the STORE_MANAGER names). The store answers by JSON messages:
/// {"event":"purchase","id","success"} and {"event":"restore","success","ids"}.
/// </summary>
public class ShopManager : SingletonMonoBehaviour<ShopManager>
{
    /// <summary>
    /// The coin packs, in the order of packProductIDs.
    /// </summary>
    public enum ProductPack
    {
        FewCoins,
        CoinsBucket,
        CoinsBox
    }

    private const string EVENT_PURCHASE = "purchase";
    private const string EVENT_RESTORE = "restore";
    private const string NO_PRICE = "-";

    [SerializeField] private List<ShopItemCharacter> availableCharacters = new List<ShopItemCharacter>();
    [SerializeField] private string[] packProductIDs = new string[0];

    private Action<bool> restoreCallback;

    public List<ShopItemCharacter> AvailableCharacters { get { return availableCharacters; } }

    public List<ShopItemCharacter> BoughtCharacters
    {
        get { return availableCharacters.FindAll(character => character.Availible); }
    }

    public List<ShopItemCharacter> NoBoughtCharacters
    {
        get { return availableCharacters.FindAll(character => !character.Availible); }
    }

    public List<ShopItemCharacter> UnlockedCharacters { get { return BoughtCharacters; } }

    protected override void Awake()
    {
        base.Awake();
        AndroidPlugin.Instance.RegisterCallback(AndroidPluginNames.STORE_MANAGER, OnStoreMessage);

        List<string> productIDs = new List<string>(packProductIDs);
        foreach (ShopItemCharacter character in availableCharacters)
        {
            productIDs.Add(character.ProductID);
        }
        CallStore(AndroidPluginNames.STORE_MANAGER_REQUEST_PRODUCTS, string.Join(",", productIDs));
    }

    /// <summary>
    /// The character with the type's id, or null.
    /// </summary>
    public ShopItemCharacter GetCharacter(CharacterType type)
    {
        return availableCharacters.Find(character => character.ID == (int)type);
    }

    public int GetCoinReward(ProductPack pack)
    {
        Settings settings = OnlineSettingsManager.Settings;
        return new[] { settings.CoinPack1, settings.CoinPack2, settings.CoinPack3 }[(int)pack];
    }

    public string GetLocalizedPrice(ProductPack pack)
    {
        return GetLocalizedPrice(packProductIDs[(int)pack]);
    }

    /// <summary>
    /// The store's price of the product, or "-" when the store does not know it.
    /// </summary>
    public string GetLocalizedPrice(string productId)
    {
        if (!AndroidPlugin.Instance.Call<bool>(AndroidPluginNames.STORE_MANAGER, AndroidPluginNames.STORE_MANAGER_IS_PRODUCT_AVAILIABLE, productId))
        {
            return NO_PRICE;
        }
        string json = AndroidPlugin.Instance.Call<string>(AndroidPluginNames.STORE_MANAGER, AndroidPluginNames.STORE_MANAGER_GET_PRODUCT_JSON_WITH_ID, productId);
        return (string)JObject.Parse(json)["price"];
    }

    public void BuyProduct(ProductPack pack)
    {
        BuyProductID(packProductIDs[(int)pack]);
    }

    public void BuyProductID(string productId)
    {
        CallStore(AndroidPluginNames.STORE_MANAGER_PURCHASE_PRODUCT_WITH_ID, productId);
    }

    /// <summary>
    /// Asks the store for the purchases made before; the callback (may be null) gets whether
    /// the restore succeeded.
    /// </summary>
    public void RestorePurchases(Action<bool> callback)
    {
        restoreCallback = callback;
        CallStore(AndroidPluginNames.STORE_MANAGER_RESTORE_COMPLETED_TRANSACTIONS);
    }

    public bool CanMakePurchase()
    {
        return AndroidPlugin.Instance.Call<bool>(AndroidPluginNames.STORE_MANAGER, AndroidPluginNames.STORE_MANAGER_CAN_MAKE_PURCHASE);
    }

    private void CallStore(string method, params object[] args)
    {
        AndroidPlugin.Instance.Call(AndroidPluginNames.STORE_MANAGER, method, args);
    }

    private void OnStoreMessage(string message)
    {
        JObject answer = JObject.Parse(message);
        switch ((string)answer["event"])
        {
            case EVENT_PURCHASE:
                OnPurchase((string)answer["id"], (bool)answer["success"]);
                break;
            case EVENT_RESTORE:
                OnRestore(answer["ids"].ToObject<string[]>(), (bool)answer["success"]);
                break;
        }
    }

    /// <summary>
    /// A paid pack adds its coins; a paid character is opened. Either way the transaction is
    /// finished, logged for analytics, and the character's purchase events are raised.
    /// </summary>
    private void OnPurchase(string productId, bool success)
    {
        ShopItemCharacter character = availableCharacters.Find(item => item.ProductID == productId);
        if (!success)
        {
            if (character != null)
            {
                character.RaiseItemPurchaseFailed();
            }
            return;
        }

        StatisticsManager statistics = StatisticsManager.Instance;
        statistics.IAPCompleted++;
        int pack = Array.IndexOf(packProductIDs, productId);
        if (pack >= 0)
        {
            statistics.Coins += GetCoinReward((ProductPack)pack);
        }
        CallStore(AndroidPluginNames.STORE_MANAGER_FINISH_TRANSACTION_WITH_ID, productId);
        // The store's prices are in dollars.
        AnalyticsManager.Instance.LogFBPurchase(float.Parse(GetLocalizedPrice(productId).TrimStart('$'), CultureInfo.InvariantCulture), "USD", productId);

        if (character != null)
        {
            statistics.CharactersBoughtOnBucks++;
            character.OpenCharacter();
            character.RaiseItemPurchased();
        }
    }

    /// <summary>
    /// Restored characters are opened again.
    /// </summary>
    private void OnRestore(string[] productIds, bool success)
    {
        foreach (string productId in productIds)
        {
            ShopItemCharacter character = availableCharacters.Find(item => item.ProductID == productId);
            if (character != null)
            {
                character.OpenCharacter();
            }
        }

        // Taken first: the callback may ask for another restore.
        Action<bool> callback = restoreCallback;
        restoreCallback = null;
        if (callback != null)
        {
            callback(success);
        }
    }
}
