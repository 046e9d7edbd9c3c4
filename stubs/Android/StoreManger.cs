// Stands in for the device's store (Java class com.veltano.android.StoreManger, sic): prices the requested
// products and answers every purchase and restore as unpaid unless a test calls AnswerPaid(true).
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace com.veltano.android
{
    public class StoreManger
    {
        private static readonly StoreManger instance = new StoreManger();
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static AndroidJavaProxy listener;
        private static bool paid;

        public static StoreManger GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The listener gets every answer through its OnCallback(string json).
        /// </summary>
        public static void RegisterCallback(AndroidJavaProxy callbackListener)
        {
            listener = callbackListener;
        }

        /// <summary>
        /// For tests only: makes later purchases answer paid (true) or unpaid (false).
        /// </summary>
        public static void AnswerPaid(bool answerPaid)
        {
            paid = answerPaid;
        }

        /// <summary>
        /// The i-th distinct product ever requested costs 0.99 + i dollars.
        /// </summary>
        public void RequestProducts(string productIds)
        {
            List<Dictionary<string, string>> products = new List<Dictionary<string, string>>();
            foreach (string part in productIds.Split(','))
            {
                string id = part.Trim();
                if (id.Length == 0)
                {
                    continue;
                }
                if (!prices.ContainsKey(id))
                {
                    prices[id] = "$" + (0.99m + prices.Count).ToString("0.00", CultureInfo.InvariantCulture);
                }
                products.Add(Product(id));
            }
            Answer(new Dictionary<string, object> { { "event", "products" }, { "products", products } });
        }

        public bool IsProductAvailable(string id)
        {
            return prices.ContainsKey(id);
        }

        public string GetProductJSONWithID(string id)
        {
            return prices.ContainsKey(id) ? JsonConvert.SerializeObject(Product(id)) : "";
        }

        public void PurchaseProductWithID(string id)
        {
            Answer(new Dictionary<string, object> { { "event", "purchase" }, { "id", id }, { "success", paid } });
        }

        public void FinishTransactionWithID(string id)
        {
            Debug.Log("Store: transaction finished for " + id);
        }

        public void RestoreCompletedTransactions()
        {
            Answer(new Dictionary<string, object> { { "event", "restore" }, { "success", paid }, { "ids", new string[0] } });
        }

        public bool CanMakePurchase()
        {
            return true;
        }

        private static Dictionary<string, string> Product(string id)
        {
            return new Dictionary<string, string> { { "id", id }, { "price", prices[id] } };
        }

        private static void Answer(Dictionary<string, object> message)
        {
            if (listener != null)
            {
                listener.Invoke("OnCallback", new object[] { JsonConvert.SerializeObject(message) });
            }
        }
    }
}
