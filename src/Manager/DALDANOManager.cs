/*
 * Game-flow singleton that survives scene loads. At start it waits until LocalizationManager
 * exists and reports ready, then opens the UI and initializes ads, store and services, each only
 * if its singleton exists. EnterGame and LeaveGame switch between build scene 1 and build scene 0
 * in coroutines, giving an interstitial ad a chance to show before each switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Utils;
using TeltaNix.UI;
using TeltaNix.BeachDefense.UI;

namespace TeltaNix.Manager
{
    public class DALDANOManager : Singleton<DALDANOManager>
    {
        public DALDANOSettings settings;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);

            if (settings == null)
            {
                Debug.LogError("Please assign DALDANOSettings...");
            }
        }
        
        IEnumerator Start()
        {
            while (Localization.LocalizationManager.instance == null || !Localization.LocalizationManager.instance.IsReady())
            {
                yield return new WaitForEndOfFrame();
            }

            if (UIManager.IsInstanceExists)
            {
                UIManager.instance.OpenUI();
            }
            if (AdsManager.IsInstanceExists)
            {
                AdsManager.instance.Initialize();
            }
            if (StoreManager.IsInstanceExists)
            {
                StoreManager.instance.Initialize();
            }
            if (ServicesManager.IsInstanceExists)
            {
                ServicesManager.instance.Initialize();
            }
        }
        
        public void EnterGame(bool showAds = true)
        {
            StartCoroutine(LoadGameScene(showAds));
        }
        
        public void LeaveGame()
        {
            StartCoroutine(LoadMenuScene());
        }
        
        IEnumerator LoadGameScene(bool showAds)
        {
            // Show interstitial ads
            if (showAds)
            {
                yield return StartCoroutine(ShowAds());
            }

            // Loading canvas
            if (LoadingCanvas.IsInstanceExists)
            {
                // Shown only after any ad has finished, since the ad coroutine is awaited above.
                LoadingCanvas.instance.ShowLoadingCanvas(string.Empty);
            }

            // Load Shooting game scene
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        IEnumerator LoadMenuScene()
        {
            // Show interstitial ads
            yield return ShowAds();

            // Load main menu scene
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(0);
            while (!asyncLoad.isDone)
            {
                yield return null;
            }

            // Open main menu
            if (UIManager.IsInstanceExists)
            {
                UIManager.instance.OpenUI();
            }
        }

        /// <summary>
        /// Show interstitial ads by random
        /// </summary>
        IEnumerator ShowAds()
        {
            // Conditions short-circuit in order: the player has not bought no-ads, the ad manager
            // exists, Random.Range(0, 5) with ints returns 0 to 4 so one call in five passes, and
            // only then is the interstitial asked whether it is ready.
            if (PlayerDataManager.IsInstanceExists && !PlayerDataManager.instance.GetNoAds() && AdsManager.IsInstanceExists && Random.Range(0, 5) == 0 && AdsManager.instance.IsInterstitialAdReady())
            {
                yield return AdsManager.instance.OpenInterstitialAd();
            }
        }
    }
}
