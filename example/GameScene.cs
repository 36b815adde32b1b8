/*
 * Builds the stage scene from code: a top-down camera, the base, the enemy spawner with its stage
 * table, and the game canvases wired into GameUIManager's fields and button calls. Prefabs must
 * exist before the table reads the enemy and weapon prefabs. Make.Screens is cleared first, so the
 * typed commands see only these canvases, in the order they are made.
 */
using UnityEngine;
using TeltaNix.BeachDefense.UI;
using TeltaNix.Camera;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.UI;
using TeltaNix.UI;
using TeltaNix.Utils;
using FontSize = TeltaNix.Localization.LocalizedFont.FontSize;

namespace Example
{
    /// <summary>
    /// Build index 1: one stage. The camera looks straight down, so up the screen is world +z;
    /// GameManager puts the player at (82, 0, -40), the enemies come from spawn points at z -12
    /// in the same x range and walk to the base behind the player at z -52.
    /// </summary>
    public static class GameScene
    {
        public const int StageCount = 12;

        public static void Build()
        {
            Prefabs.Ensure();
            Make.Screens.Clear();

            // Pitched 90 degrees to look straight down. At orthographic size 18 it sees z from -54
            // to -18, so the base at -52 and the player at -40 are in view, while the spawn points
            // at -12 lie just past the top edge.
            var cameraObject = Make.Obj("Main Camera", null, new Vector3(82, 30, -36), new Vector3(90, 0, 0));
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 18;
            cameraObject.AddComponent<Router>();
            cameraObject.AddComponent<CameraZoom>();
            cameraObject.AddComponent<ScreenShakeController>();

            var baseObject = Make.Obj("Base", null, new Vector3(82, 0, -52));
            baseObject.tag = "Base";
            baseObject.AddComponent<SphereCollider>().radius = 3;
            var baseHealth = baseObject.AddComponent<Destroyable>();
            // 200 health, with sinkAfterDeath off and destroyWaitTime 0, unlike the enemy prefabs'
            // defaults.
            baseHealth.health = 200;
            baseHealth.sinkAfterDeath = false;
            baseHealth.destroyWaitTime = 0;

            var manager = Make.Obj("GameManager");
            var spawner = manager.AddComponent<EnemySpawner>();
            // Built disabled, so the spawner does nothing until something enables it.
            spawner.enabled = false;
            spawner.spawnDelay = 3;
            spawner.spawnInterval = 2;
            spawner.spawnPoints = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Three points side by side at x 81, 82 and 83, all at z -12.
                spawner.spawnPoints[i] = Make.Obj("SpawnPoint" + i, null, new Vector3(81 + i, 0, -12)).transform;
            }
            var game = manager.AddComponent<GameManager>();
            game.stageList = new StageInfo[StageCount];
            for (int i = 0; i < StageCount; i++)
            {
                // Integer division steps up the extras. Stage index 0 gives 3 enemies, 0 vehicles,
                // 0 tanks and max 2; index 5 gives 8, 1, 1 and 4; index 11 gives 14, 3, 2 and 5.
                game.stageList[i] = new StageInfo { enemyCount = 3 + i, vehicleCount = i / 3, tankCount = i / 4, maxCount = 2 + i / 3 };
            }
            game.enemyPrefabs = new[] { Prefabs.Enemy };
            game.vehiclePrefabs = new[] { Prefabs.Vehicle };
            game.tankPrefabs = new[] { Prefabs.Tank };
            // Enemies draw from two weapons; tanks get TankCannon as their only turret.
            game.enemyWeapons = new[] { Prefabs.EnemyRifle, Prefabs.EnemyGun };
            game.tankTurrets = new[] { Prefabs.TankCannon };

            var ui = Make.Obj("GameUIManager").AddComponent<GameUIManager>();

            ui.introCanvas = Make.Canvas<CanvasFader>("IntroCanvas");
            // Empty text and no key, so nothing here is localized.
            ui.stageText = Make.Label(ui.introCanvas.transform, "StageText", "", null, FontSize.TITLE);

            ui.gameCanvas = Make.Canvas<CanvasFader>("GameCanvas");
            // The "Bar" suffix makes Show print this image's fill percentage.
            ui.baseImage = Make.Image(ui.gameCanvas.transform, "BaseBar", "bar");
            ui.weaponImage = Make.Image(ui.gameCanvas.transform, "WeaponIcon");
            ui.bulletText = Make.Label(ui.gameCanvas.transform, "Bullets", "");
            ui.totalBulletText = Make.Label(ui.gameCanvas.transform, "TotalBullets", "");
            // Button names double as localization keys, so the label reads PAUSE until the
            // language is loaded.
            Make.Button(ui.gameCanvas.transform, "PAUSE", ui.PauseGame);
            Make.Button(ui.gameCanvas.transform, "RELOAD", ui.Reload);

            ui.joyStickCanvas = Make.Canvas<CanvasFader>("JoyStickCanvas");
            Make.Image(ui.joyStickCanvas.transform, "MoveStick", "stick");
            Make.Image(ui.joyStickCanvas.transform, "ShootStick", "stick");

            ui.minimapCanvas = Make.Canvas<CanvasFader>("MinimapCanvas");
            var minimap = Make.Image(ui.minimapCanvas.transform, "MiniMap", "minimap");
            game.minimap = minimap.gameObject.AddComponent<bl_MiniMap>();

            ui.pauseCanvas = Make.Canvas<CanvasFader>("PauseCanvas");
            Make.Label(ui.pauseCanvas.transform, "Title", null, "PAUSE", FontSize.TITLE);
            Make.Button(ui.pauseCanvas.transform, "RESUME", ui.ResumeGame);
            Make.Button(ui.pauseCanvas.transform, "LEAVE", ui.LeaveGame);

            // WinningCanvas satisfies Make.Canvas's CanvasFader constraint, so it is registered in
            // Screens like the others.
            var winning = Make.Canvas<WinningCanvas>("WinningCanvas");
            var t = winning.transform;
            Make.Label(t, "Title", null, "YOU_WIN", FontSize.TITLE);
            // Star1 is not handed to WinningCanvas, unlike Star2 and Star3.
            Make.Image(t, "Star1", "star");
            winning.star2 = Make.Image(t, "Star2", "star").gameObject;
            winning.star3 = Make.Image(t, "Star3", "star").gameObject;
            // The sprite names double as descriptions, because Describe prints an image's sprite
            // name; the done and not-done images are handed over in pairs.
            winning.target2 = Make.Image(t, "Target2", "player above half health: done").gameObject;
            winning.target2_undone = Make.Image(t, "Target2Undone", "player above half health: not done").gameObject;
            winning.target3 = Make.Image(t, "Target3", "base above half health: done").gameObject;
            winning.target3_undone = Make.Image(t, "Target3Undone", "base above half health: not done").gameObject;
            Make.Button(t, "NEXT_STAGE", ui.NextStage);
            Make.Button(t, "LEAVE", ui.LeaveGame);
            ui.winningCanvas = winning;

            ui.losingCanvas = Make.Canvas<CanvasFader>("LosingCanvas");
            Make.Label(ui.losingCanvas.transform, "Title", null, "YOU_LOSE", FontSize.TITLE);
            Make.Button(ui.losingCanvas.transform, "RESTART", ui.RestartGame);
            Make.Button(ui.losingCanvas.transform, "LEAVE", ui.LeaveGame);
            // The losing canvas gets three buttons, each calling its GameUIManager method.
            Make.Button(ui.losingCanvas.transform, "NO_ADS", ui.NoAds);
        }
    }
}
