/*
 * Builds the menu scene from code in a fixed order: managers, the dialog window and the loading
 * canvas, then the waypoints, camera, preview and menu canvases. Each canvas is stored in a
 * UIManager field, and its buttons call UIManager methods. Three canvases end inactive, which
 * keeps them out of Look until they are opened.
 */
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Audio;
using TeltaNix.BeachDefense.UI;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Shooting.Manager;
using TeltaNix.UI;
using TeltaNix.Utils;
using TeltaNix.Window;
using FontSize = TeltaNix.Localization.LocalizedFont.FontSize;

namespace Example
{
    /// <summary>
    /// Build index 0: the managers kept across scenes (made again on each load; their Singletons
    /// destroy the duplicates), the camera and its waypoints, and the menu's canvases.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Called first because the character and weapon libraries point at prefabs.
            Prefabs.Ensure();
            // Drops the previous scene's canvases so show and tap see only this scene's.
            Make.Screens.Clear();

            BuildManagers();
            BuildWindow();
            BuildLoadingCanvas();

            // Waypoints: 0 main menu, 1 armory, 2 stage list.
            var waypoints = new[]
            {
                Make.Obj("MainWaypoint", null, new Vector3(0, 10, -10), new Vector3(30, 0, 0)).transform,
                Make.Obj("ArmoryWaypoint", null, new Vector3(20, 3, -2), new Vector3(10, 0, 0)).transform,
                Make.Obj("StageWaypoint", null, new Vector3(-20, 10, -10), new Vector3(30, 0, 0)).transform,
            };
            // The waypoints are root objects, so their position and rotation are the values given:
            // the camera starts at (0, 10, -10), pitched 30 degrees, in the main-menu pose.
            var cameraObject = Make.Obj("Main Camera", null, waypoints[0].position, waypoints[0].rotation.eulerAngles);
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<Router>();

            // The armory's preview stands in front of the armory waypoint, facing it.
            Make.Obj("AvatarManager", null, new Vector3(20, 0, 6), new Vector3(0, 180, 0)).AddComponent<AvatarManager>();

            var ui = Make.Obj("UIManager").AddComponent<UIManager>();
            ui.waypoints = waypoints;

            var main = Make.Canvas<CanvasFader>("MainCanvas");
            var logo = Make.Ui("Logo", main.transform);
            // Holds one logo per language, an English label and a Chinese label, both plain
            // unlocalized text.
            var logoObject = logo.AddComponent<LocalizedObject>();
            logoObject.enObject = Make.Label(logo.transform, "LogoEN", "TOP-DOWN SHOOTER", null, FontSize.SUPER).gameObject;
            logoObject.cnObject = Make.Label(logo.transform, "LogoCN", "俯視射擊", null, FontSize.SUPER).gameObject;
            // Each button calls a UIManager method and is localized with its name as the key.
            Make.Button(main.transform, "PLAY", ui.OpenStageList);
            Make.Button(main.transform, "ARMORY", ui.OpenArmory);
            Make.Button(main.transform, "SETTINGS", ui.OpenSetting);
            ui.mainCanvas = main;

            var setting = Make.Canvas<CanvasFader>("SettingCanvas");
            Make.Label(setting.transform, "Title", null, "SETTINGS_TITLE", FontSize.TITLE);
            Make.Button(setting.transform, "RESTORE_PURCHASE", ui.RestorePurchase);
            Make.Button(setting.transform, "BACK", ui.CloseSetting);
            ui.settingCanvas = setting;

            // ListController satisfies Make.Canvas's CanvasFader constraint. It is also the
            // ListController Walk finds above each Slide when hiding pages that are out of view.
            var stages = Make.Canvas<ListController>("StageCanvas");
            stages.progressText = Make.Label(stages.transform, "PageText", "");
            var viewport = Make.Ui("StageList", stages.transform);
            // Content sits under a StageList viewport, and Walk adds content's x to each slide's x
            // when deciding what is in view.
            stages.content = Make.Ui("Content", viewport.transform).transform;
            stages.prevIndicator = Make.Label(stages.transform, "PrevPage", "<").gameObject;
            stages.nextIndicator = Make.Label(stages.transform, "NextPage", ">").gameObject;
            // The slide prefab's buttonPrefab is the stage button made in Prefabs.
            stages.slidePrefab = Prefabs.Slide;
            stages.slideClip = Make.Clip("slide");
            Make.Button(stages.transform, "BACK", ui.CloseStageList);
            ui.stageCanvas = stages;

            var armory = Make.Canvas<CanvasFader>("ArmoryCanvas");
            // Kept in fields as well as wired, so UIManager holds the two tab buttons.
            ui.characterButton = Make.Button(armory.transform, "CHARACTER", ui.SwitchToCharacter);
            ui.weaponButton = Make.Button(armory.transform, "WEAPON", ui.SwitchToWeapon);
            ui.contentView = Make.Ui("Items", armory.transform).transform;
            ui.itemPrefab = Prefabs.Item;
            Make.Ui("AvatarRotator", armory.transform).AddComponent<AvatarRotator>();
            Make.Button(armory.transform, "BACK", ui.CloseArmory);
            ui.armoryCanvas = armory;

            // Closed until opened, so their labels start (and localize) only once shown.
            setting.gameObject.SetActive(false);
            // While inactive they fail Look's activeInHierarchy check, so show lists none of their
            // buttons.
            stages.gameObject.SetActive(false);
            armory.gameObject.SetActive(false);
        }

        private static void BuildManagers()
        {
            // The settings are a fresh ScriptableObject made here.
            Make.Obj("DALDANOManager").AddComponent<DALDANOManager>().settings = ScriptableObject.CreateInstance<DALDANOSettings>();

            var localization = Make.Obj("LocalizationManager").AddComponent<LocalizationManager>();
            // English uses the sizes as listed; Chinese adds 2 to each, so 48 becomes 50.
            localization.englishConfig = Fonts("EN", 0);
            localization.chineseConfig = Fonts("CN", 2);

            Make.Obj("FileReader").AddComponent<FileReader>();
            Make.Obj("Library").AddComponent<Library>().configFile = "categories.json";
            Make.Obj("PlayerDataManager").AddComponent<PlayerDataManager>();

            var audio = Make.Obj("AudioPlayer");
            audio.AddComponent<AudioSource>();
            // The AudioSource goes on the same object as the AudioPlayer; the button clip is an
            // empty clip named "button".
            audio.AddComponent<AudioPlayer>().buttonClip = Make.Clip("button");

            Make.Obj("AdsManager").AddComponent<AdsManager>();
            var store = Make.Obj("StoreManager").AddComponent<StoreManager>();
            // One product, and noAdsKey matches that product's key.
            store.products = new[] { new Product { key = "no_ads", price = "$1.99" } };
            store.noAdsKey = "no_ads";
            Make.Obj("ServicesManager").AddComponent<ServicesManager>();

            // The soldier is open from the start; the marine is locked and marked UnlockAfterStage
            // with unlockStage 2.
            Make.Obj("CharacterLibrary").AddComponent<CharacterLibrary>().characters = new[]
            {
                new Character { id = "CHARACTER_SOLDIER", itemName = "Soldier", preview = Make.Sprite("soldier"), playerPrefab = Prefabs.Soldier },
                new Character { id = "CHARACTER_MARINE", itemName = "Marine", preview = Make.Sprite("marine"), playerPrefab = Prefabs.Marine,
                    locked = true, itemType = ItemType.UnlockAfterStage, unlockStage = 2 },
            };
            // The rifle is open from the start; the shotgun is locked and marked UnlockAfterStage
            // with unlockStage 1.
            Make.Obj("WeaponLibrary").AddComponent<WeaponLibrary>().weapons = new[]
            {
                new Weapon { id = "WEAPON_RIFLE", itemName = "Rifle", preview = Make.Sprite("rifle"), WeaponData = Prefabs.Rifle },
                new Weapon { id = "WEAPON_SHOTGUN", itemName = "Shotgun", preview = Make.Sprite("shotgun"), WeaponData = Prefabs.Shotgun,
                    locked = true, itemType = ItemType.UnlockAfterStage, unlockStage = 1 },
            };
        }

        private static LocalizationConfig Fonts(string language, int extra)
        {
            // Fonts are named by role and language, e.g. "Title-EN" and "Content-CN".
            var config = new LocalizationConfig
            {
                titleFont = new Font("Title-" + language),
                contentFont = new Font("Content-" + language),
                fontConfigs = new List<FontConfig>(),
            };
            // Indexed by FontSize value, so index i sets the size for (FontSize)i; this order must
            // follow the enum's order.
            int[] sizes = { 48, 32, 20, 24, 30, 64 };
            for (int i = 0; i < sizes.Length; i++)
            {
                // With extra 2, index 0 becomes 50 and index 5 becomes 66.
                config.fontConfigs.Add(new FontConfig { fontSize = (FontSize)i, size = sizes[i] + extra });
            }
            return config;
        }

        /// <summary>
        /// WindowManager finds its CustomWindowController in Awake, so the dialog is made first.
        /// </summary>
        private static void BuildWindow()
        {
            var root = Make.Ui("WindowManager", null);
            root.AddComponent<Canvas>();
            // Registered so show and tap see the dialog; it has no CanvasGroup, so only activity
            // can hide it.
            Make.Screens.Add(root);

            var dialog = Make.Ui("Dialog", root.transform);
            dialog.AddComponent<Animator>();
            var window = dialog.AddComponent<CustomWindowController>();
            window.messageText = Make.Label(dialog.transform, "Message", "");
            // With localized false, the text is the literal name, OK or CANCEL, with no key.
            var confirm = Make.Button(dialog.transform, "OK", window.Confirm, false);
            var cancel = Make.Button(dialog.transform, "CANCEL", window.Cancel, false);
            window.confirmButton = confirm.gameObject;
            // Make.Button puts one Text child under each button, so this finds that button's
            // label.
            window.confirmButtonText = confirm.GetComponentInChildren<UnityEngine.UI.Text>();
            window.cancelButton = cancel.gameObject;
            window.cancelButtonText = cancel.GetComponentInChildren<UnityEngine.UI.Text>();
            // TAP has empty text and CLOSE shows "X"; they call the same methods as OK and CANCEL.
            window.tapButton = Make.Button(dialog.transform, "TAP", window.Confirm, false, "").gameObject;
            window.closeButton = Make.Button(dialog.transform, "CLOSE", window.Cancel, false, "X").gameObject;

            // Added last, once the dialog and its controller exist.
            root.AddComponent<WindowManager>();
        }

        /// <summary>
        /// The Canvas on the root, the CanvasGroup on its content, and the mask over both.
        /// </summary>
        private static void BuildLoadingCanvas()
        {
            var root = Make.Ui("LoadingCanvas", null);
            // Not added to Make.Screens; Look reaches it through LoadingCanvas.instance instead.
            root.AddComponent<Canvas>();
            var content = Make.Ui("Content", root.transform);
            // The CanvasGroup is on Content, not the root, so Walk's alpha check covers the title,
            // tips and bar but not the mask.
            content.AddComponent<CanvasGroup>();
            Make.Label(content.transform, "Title", null, "LOADING", FontSize.TITLE);
            var tips = Make.Label(content.transform, "Tips", "");
            var progress = Make.Label(content.transform, "Progress", "");
            var fill = Make.Image(content.transform, "ProgressBar", "bar");
            var mask = Make.Image(root.transform, "Mask");
            // Fully transparent black, so Describe skips it while its alpha stays 0.
            mask.color = new Color(0, 0, 0, 0);

            var loading = root.AddComponent<LoadingCanvas>();
            loading.mask = mask;
            loading.tipsText = tips;
            loading.progressText = progress;
            loading.fillImage = fill;
            loading.loadingDuration = 2;
            loading.fadingDuration = 0.5f;
        }
    }
}
