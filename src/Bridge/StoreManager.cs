// Stand-in for the app store's billing: nothing is bought; a purchase or a restore answers unpaid.
using System;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
    public class StoreManager : Singleton<StoreManager>
    {
        public Product[] products;
        public string noAdsKey;

        /// <summary>
        /// Makes Buy and Restore answer paid. Set only by a test's own call; false everywhere in
        /// the program.
        /// </summary>
        public bool answerPaid;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        public void Initialize()
        {
            Debug.Log("[StoreManager] Initialized");
        }

        /// <summary>
        /// The product with this key, or null.
        /// </summary>
        public Product GetProduct(string key)
        {
            foreach (Product product in products)
            {
                if (product.key == key)
                {
                    return product;
                }
            }
            return null;
        }

        /// <summary>
        /// Buys the no-ads product.
        /// </summary>
        public void Buy(Action<string, bool> callback)
        {
            Debug.Log("[StoreManager] Buy " + noAdsKey + ": " + (answerPaid ? "paid" : "not paid"));
            callback(noAdsKey, answerPaid);
        }

        public void Restore(Action<string, bool> callback)
        {
            Debug.Log("[StoreManager] Restore " + noAdsKey + ": " + (answerPaid ? "paid" : "no purchase"));
            callback(noAdsKey, answerPaid);
        }
    }
}
