// Stand-in for the ad network: no ad is fetched or shown; each call logs what it would do.
using System.Collections;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
    public class AdsManager : Singleton<AdsManager>
    {
        public bool isBannerShown { get; private set; }

        private bool initialized;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);
        }

        public void Initialize()
        {
            initialized = true;
            Debug.Log("[AdsManager] Initialized");
        }

        /// <summary>
        /// Logs only when the banner's state changes.
        /// </summary>
        public void ShowBannerAd()
        {
            if (!isBannerShown)
            {
                isBannerShown = true;
                Debug.Log("[AdsManager] Banner shown");
            }
        }

        public void HideBannerAd()
        {
            if (isBannerShown)
            {
                isBannerShown = false;
                Debug.Log("[AdsManager] Banner hidden");
            }
        }

        public bool IsInterstitialAdReady()
        {
            return initialized;
        }

        /// <summary>
        /// Yielded by the caller until the ad is closed, one second later.
        /// </summary>
        public IEnumerator OpenInterstitialAd()
        {
            Debug.Log("[AdsManager] Interstitial ad shown");
            yield return new WaitForSeconds(1f);
            Debug.Log("[AdsManager] Interstitial ad closed");
        }
    }
}
