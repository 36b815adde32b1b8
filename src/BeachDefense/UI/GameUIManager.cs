/*
 * Drives the in-game HUD across a stage's lifecycle by reacting to three static events. Loading
 * completion plays the intro card and then reveals the game, minimap and joystick canvases. Weapon
 * updates refresh the weapon icon and ammo labels. Game over hides the HUD, zooms and routes the
 * main camera to the player, and then shows the winning or losing canvas. The public methods are
 * button handlers that play a click sound and forward to GameManager, StoreManager or
 * DALDANOManager; PauseGame and ResumeGame swap the HUD for the pause canvas and back. Handlers
 * are attached only between OnEnable and OnDisable, so events raised while this object is disabled
 * are not received.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.UI;
using TeltaNix.Camera;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Utils;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;

namespace TeltaNix.BeachDefense.UI
{
    public class GameUIManager : MonoBehaviour
    {
        public CanvasFader introCanvas;
        public CanvasFader gameCanvas;
        public CanvasFader joyStickCanvas;
        public CanvasFader minimapCanvas;
        public CanvasFader pauseCanvas;
        public CanvasFader winningCanvas;
        public CanvasFader losingCanvas;

        public Text stageText;
        public Image baseImage;
        public Image weaponImage;
        public Text bulletText;
        public Text totalBulletText;

        /// <summary>
        /// Every canvas except minimapCanvas starts inactive and is later brought back by
        /// CanvasFader fades from the handlers below. Unity calls OnEnable before Start, so the
        /// event subscriptions are already in place when this runs.
        /// </summary>
        private void Start()
        {
            gameCanvas.gameObject.SetActive(false);
            joyStickCanvas.gameObject.SetActive(false);
            pauseCanvas.gameObject.SetActive(false);
            winningCanvas.gameObject.SetActive(false);
            losingCanvas.gameObject.SetActive(false);
            introCanvas.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            LoadingCanvas.LoadingCompleted += OnLoadingComplete;
            GameManager.GameOver += OnGameOver;
            PlayerController.WeaponUpdated += OnWeaponUpdated;
        }

        private void OnDisable()
        {
            LoadingCanvas.LoadingCompleted -= OnLoadingComplete;
            GameManager.GameOver -= OnGameOver;
            PlayerController.WeaponUpdated -= OnWeaponUpdated;
        }

        private void Update()
        {
            // GameManager is polled every frame instead of through an event, so the base bar
            // follows basePercent on the frame it changes, with 1 meaning a full bar.
            if (baseImage != null)
                baseImage.fillAmount = GameManager.instance.basePercent;         
        }

        /// <summary>
        /// The HUD is faded out over 0.25 s before the camera move starts.
        /// </summary>
        private void OnGameOver(bool isWin)
        {
            gameCanvas.FadeOut(0.25f);
            minimapCanvas.FadeOut(0.25f, null, false);
            joyStickCanvas.FadeOut(0.25f);

            // The result canvas is shown only inside the routing callback. If the Player-tagged
            // object, its camera transform, or the main camera's Router or CameraZoom is missing,
            // neither the winning nor the losing canvas appears.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                PlayerController controller = player.GetComponent<PlayerController>();
                Transform cameraTransform = controller.GetCameraTransform();
                if (cameraTransform != null)
                {
                    ScreenShakeController.instance.DisableShake();
                    Router router = UnityEngine.Camera.main.GetComponent<Router>();
                    CameraZoom zoom = UnityEngine.Camera.main.GetComponent<CameraZoom>();
                    if (router != null && zoom != null)
                    {                     
                        zoom.Zoom(18, 3, 1, null);
                        // The delegate captures isWin, and the matching result canvas fades in
                        // over 1 s only when Router invokes this callback.
                        router.Route(cameraTransform, 2, delegate
                        {                          
                            if (isWin)
                            {
                                winningCanvas.FadeIn(1);
                            }
                            else
                            {
                                losingCanvas.FadeIn(1);
                            }
                        });
                    }
                }
            }
        }

        private void OnLoadingComplete()
        {
            if (GameManager.IsInstanceExists && LocalizationManager.IsInstanceExists)
            {
                // GameManager.stage is zero-based, so stage 0 fills the localized STAGE format
                // with 1. If either singleton is missing, the label keeps its previous text.
                stageText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("STAGE"), GameManager.instance.stage + 1);
            }
            // The intro fades in over 0.5 s, CloseIntro waits 1 s, and the intro then fades out
            // over 0.5 s before the HUD canvases fade in. The HUD therefore starts appearing about
            // 2 s after loading completes.
            introCanvas.FadeIn(0.5f, delegate { StartCoroutine(CloseIntro()); });
        }

        private void OnWeaponUpdated(WeaponEquipped currentWeapon)
        {
            weaponImage.sprite = currentWeapon.weapon.weaponIcon;
            bulletText.text = currentWeapon.bullets.ToString();
            // The reserve count is clamped to 0..999, so the label never shows more than three
            // digits or a negative number; for example, 1500 is displayed as 999.
            totalBulletText.text = Mathf.Clamp(currentWeapon.bulletsLeft, 0, 999).ToString();
        }

        private IEnumerator CloseIntro()
        {
            yield return new WaitForSeconds(1f);
            if (AdsManager.IsInstanceExists)
                AdsManager.instance.HideBannerAd();
            introCanvas.FadeOut(0.5f, delegate
                {                       
                    gameCanvas.FadeIn(0.5f);
                    minimapCanvas.FadeIn(0.5f);
                    joyStickCanvas.FadeIn(0.5f);
                });
        }

        public void Reload()
        {
            Debug.Log("Reload in GameUIManager......");
            if (GameManager.IsInstanceExists)
                GameManager.instance.Reload();
        }

        public void PauseGame()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);
            if (GameManager.IsInstanceExists)
                GameManager.instance.Pause();
            // The pause canvas fades in from gameCanvas's completion callback, so it appears after
            // the 0.1 s fade-out instead of overlapping it.
            gameCanvas.FadeOut(0.1f, delegate { pauseCanvas.FadeIn(0.25f); });
            minimapCanvas.FadeOut(0.1f, null, false);
            joyStickCanvas.FadeOut(0.1f, null, true);
        }

        public void ResumeGame()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);
            // ResumeGame makes the same GameManager.Pause call as PauseGame. The HUD fades back
            // only after the pause canvas has finished its 0.5 s fade-out.
            if (GameManager.IsInstanceExists)
                GameManager.instance.Pause();
            pauseCanvas.FadeOut(0.5f, delegate
                {                      
                    gameCanvas.FadeIn(0.5f);
                    minimapCanvas.FadeIn(0.5f);
                    joyStickCanvas.FadeIn(0.1f);
                });
        }

        public void LeaveGame()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);
            if (DALDANOManager.IsInstanceExists)
                DALDANOManager.instance.LeaveGame();
        }

        public void NoAds()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1f);
            if (StoreManager.IsInstanceExists)
                StoreManager.instance.Buy((key, success) =>
                    {
                        if (success)
                        {
                            if (PlayerDataManager.IsInstanceExists)
                                PlayerDataManager.instance.SetNoAds(true);
                        }
                    });
        }

        public void RestartGame()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);
            if (GameManager.IsInstanceExists)
                GameManager.instance.RestartGame();
        }

        public void NextStage()
        {
            if (AudioPlayer.IsInstanceExists)
                AudioPlayer.instance.PlaySFX(1);
            if (GameManager.IsInstanceExists)
                GameManager.instance.NextStage();
        }
    }
}
