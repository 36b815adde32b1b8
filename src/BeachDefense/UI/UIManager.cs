/*
 * Runs the main-menu flow as a singleton, switching between the main, setting, stage and armory
 * canvases with CanvasFader fades. Moving to or from the stage list or the armory also routes the
 * main camera between fixed waypoints. The isRouting flag is set when a route starts and cleared
 * in the ShowMain, ShowStage or ShowArmory completion callbacks, so presses on those buttons
 * during a camera move do nothing. The stage and armory screens show a banner ad unless the player
 * owns no-ads, and closing either screen hides it. Picking a stage from the list sets it in
 * Library and enters the game through DALDANOManager.
 */
using UnityEngine;
using UnityEngine.UI;

using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.UI;
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Shooting.GameSave;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.UI;
using TeltaNix.Utils;

namespace TeltaNix.BeachDefense.UI
{
    public class UIManager : Singleton<UIManager>
    {
        [Header("Camera Waypoints")]
        public Transform[] waypoints;

        [Header("Main Interface")]
        public CanvasFader mainCanvas;

        [Header("Setting Interface")]
        public CanvasFader settingCanvas;

        [Header("Stage Interface")]
        public CanvasFader stageCanvas;

        [Header("Armory Interface")]
        public CanvasFader armoryCanvas;
        public Button characterButton;
        public Button weaponButton;

        public Transform contentView;
        public ItemController itemPrefab;

        private Router cameraRouter;
        /// <summary>
        /// Set while a camera route is running; the routing Open/Close methods return early while
        /// it is true. If cameraRouter is null, no route callback runs, so the flag stays set until
        /// OpenUI clears it.
        /// </summary>
        private bool isRouting;

        private void Start()
        {
            // Read once here. If the main camera has no Router, the routed transitions fade the
            // current canvas out and never show the next one.
            cameraRouter = UnityEngine.Camera.main.GetComponent<Router>();
        }

        private void OnEnable()
        {
            ListButton.OnListButtonClicked += OnListButtonClicked;
        }

        private void OnDisable()
        {
            ListButton.OnListButtonClicked -= OnListButtonClicked;
        }

        /// <summary>
        /// Resets the menu to its main screen. The other canvases are deactivated outright instead
        /// of faded, and isRouting is cleared here as well as in ShowMain.
        /// </summary>
        public void OpenUI()
        {
            settingCanvas.gameObject.SetActive(false);
            stageCanvas.gameObject.SetActive(false);
            armoryCanvas.gameObject.SetActive(false);

            ShowMain();
            isRouting = false;
        }

        /// <summary>
        /// The setting screen is reached without a camera route, so it neither checks nor sets
        /// isRouting.
        /// </summary>
        public void OpenSetting()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);

            mainCanvas.FadeOut(0.5f, delegate
                {
                    settingCanvas.FadeIn(0.5f);
                });
        }

        public void CloseSetting()
        {     
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(0.7f);

            settingCanvas.FadeOut(0.5f, delegate
                {
                    mainCanvas.FadeIn(0.5f);
                });
        }

        public void OpenStageList()
        {
            if (isRouting)
                return;

            isRouting = true;
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);

            mainCanvas.FadeOut(0.5f);

            // ShowStage runs when the route finishes, and apart from OpenUI it is the only place
            // that clears isRouting for this transition.
            if (cameraRouter != null)
                cameraRouter.Route(waypoints[2], 2, ShowStage);
        }

        public void CloseStageList()
        {
            if (isRouting)
                return;

            isRouting = true;
            // Hides the banner that ShowStage may have shown, before leaving the stage list.
            if (AdsManager.IsInstanceExists)
                AdsManager.instance.HideBannerAd();
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(0.7f);

            stageCanvas.FadeOut(0.5f);

            if (cameraRouter != null)
                cameraRouter.Route(waypoints[0], 2, ShowMain);
        }

        public void OpenArmory()
        {
            if (isRouting)
                return;

            isRouting = true;
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);

            mainCanvas.FadeOut(0.5f);

            if (cameraRouter != null)
                cameraRouter.Route(waypoints[1], 2, ShowArmory);
        }

        public void CloseArmory()
        {
            if (isRouting)
                return;

            isRouting = true;
            if (AdsManager.IsInstanceExists)
                AdsManager.instance.HideBannerAd();
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(0.7f);

            armoryCanvas.FadeOut(0.5f);
            if (cameraRouter != null)
                cameraRouter.Route(waypoints[0], 2, ShowMain);
        }

        /// <summary>
        /// The button for the list being shown is made non-interactable so that it acts as the
        /// selected tab.
        /// </summary>
        public void SwitchToWeapon()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1f);

            characterButton.interactable = true;
            weaponButton.interactable = false;

            if (WeaponLibrary.IsInstanceExists)
                FillInList(WeaponLibrary.instance.weapons);
        }

        public void SwitchToCharacter()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1f);

            characterButton.interactable = false;
            weaponButton.interactable = true;

            if (CharacterLibrary.IsInstanceExists)
                FillInList(CharacterLibrary.instance.characters);
        }

        public void RestorePurchase()
        {
            if (StoreManager.IsInstanceExists)
                StoreManager.instance.Restore((key, success) =>
                    {
                        if (success)
                        {
                            if (PlayerDataManager.IsInstanceExists)
                                PlayerDataManager.instance.SetNoAds(true);
                        }
                    });
        }

        /// <summary>
        /// Rebuilds the list from scratch: every ItemController under contentView is destroyed,
        /// then one prefab instance is created and set up per item. Destroy takes effect at the end
        /// of the frame, so old and new entries briefly exist together.
        /// </summary>
        private void FillInList(ShootingItem[] items)
        {
            ItemController[] oriItems = contentView.GetComponentsInChildren<ItemController>();
            foreach (ItemController oriItem in oriItems)
            {
                Destroy(oriItem.gameObject);
            }

            foreach (ShootingItem item in items)
            {
                ItemController newItem = Instantiate(itemPrefab);
                if (newItem != null)
                {
                    // SetParent keeps world position by default, which can change the local scale
                    // under a scaled canvas, so the scale is reset to one straight after.
                    newItem.transform.SetParent(contentView);
                    newItem.transform.localScale = Vector3.one;
                    newItem.Setup(item);
                }
            }
        }

        private void ShowMain()
        {
            mainCanvas.FadeIn(0.1f);

            isRouting = false;
        }

        private void ShowSetting()
        {
            settingCanvas.FadeIn(0.5f);
        }

        private void ShowStage()
        {          
            if (Library.IsInstanceExists)
                Library.instance.SelectCategory(0);
            stageCanvas.FadeIn(0.1f);
            isRouting = false;

            // The banner appears only when PlayerDataManager exists and reports that no-ads has
            // not been bought.
            if (PlayerDataManager.IsInstanceExists && !PlayerDataManager.instance.GetNoAds())
            {
                if (AdsManager.IsInstanceExists)
                    AdsManager.instance.ShowBannerAd();
            }
        }

        /// <summary>
        /// The armory always opens on the character tab, matching the button state that
        /// SwitchToCharacter sets.
        /// </summary>
        private void ShowArmory()
        {
            armoryCanvas.FadeIn(0.1f);
            characterButton.interactable = false;
            weaponButton.interactable = true;

            if (CharacterLibrary.IsInstanceExists)
                FillInList(CharacterLibrary.instance.characters);

            isRouting = false;

            if (PlayerDataManager.IsInstanceExists && !PlayerDataManager.instance.GetNoAds())
            {
                if (AdsManager.IsInstanceExists)
                    AdsManager.instance.ShowBannerAd();
            }
        }

        /// <summary>
        /// The index from the clicked ListButton is used directly as the current stage in Library
        /// before the game is entered.
        /// </summary>
        private void OnListButtonClicked(int index)
        {
            if (Library.IsInstanceExists)
                Library.instance.SetCurrentStage(index);
            // Unlike the other singletons here, DALDANOManager is not checked for existence before
            // use.
            DALDANOManager.instance.EnterGame(false);
        }
    }
}
