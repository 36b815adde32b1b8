/*
 * Plays the whole game end to end. The Host helpers start it at the menu or in a stage, Cmd feeds
 * scripted taps, axes, presses and waits, Screen gives the current canvas as text, and Log
 * collects what was logged. Cases go from the stage list through loading and intro into play, then
 * into winning, losing, pausing, the store and ads. They assert screen text, the managers'
 * singletons and saved progress. Whether an ad appears depends on a random roll, so some cases
 * reseed Random with Seed just before the tap that makes it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's jobs, from the stage list on, through the example's scenes and commands.
    /// </summary>
    public class GameJobs : Host
    {
        /// <summary>
        /// The lookup by tag runs on every read, so it finds the objects of a restarted stage.
        /// </summary>
        private static GameObject Player => GameObject.FindGameObjectWithTag("Player");

        private static Destroyable Base => GameObject.FindGameObjectWithTag("Base").GetComponent<Destroyable>();

        /// <summary>
        /// Ends the stage: with base damage it is lost, else every enemy falls as it comes.
        /// </summary>
        private void End(bool win)
        {
            if (!win)
            {
                Base.ChangeHealth(-1000);
            }
            // Runs at most 40 rounds of 0.5 s (20 s of play). Each round deals 1000 to every enemy
            // present, so enemies spawned later fall in later rounds, until the game is over.
            for (int i = 0; i < 40 && !GameManager.instance.isGameOver; i++)
            {
                foreach (var enemy in All<Destroyable>().Where(d => d.CompareTag("Enemy")))
                {
                    enemy.ChangeHealth(-1000);
                }
                EngineHost.Run(0.5f);
            }
            Assert.True(GameManager.instance.isGameOver);
            EngineHost.Run(3.5f);
        }

        private static int Seed(bool ad)
        {
            // Tries seeds 1, 2, 3 and so on until the first integer Range(0, 5) roll, which gives
            // 0 to 4, is 0 exactly when an ad is wanted. There is no upper bound.
            for (int seed = 1; ; seed++)
            {
                Random.InitState(seed);
                if ((Random.Range(0, 5) == 0) == ad)
                {
                    return seed;
                }
            }
        }

        [Fact]
        public void EnteringAStageGoesThroughTheLoadingCanvas()
        {
            Menu();
            // With progress "3" saved, tapping 2 enters the stage whose GameManager.stage is 1,
            // shown as "Stage 2". Before that, loading climbs from 0% to 33% in 1 s.
            PlayerDataManager.instance.SaveProgress("3");
            Cmd("tap PLAY", "wait 2.5", "tap 2");
            var screen = Screen();
            Assert.StartsWith("[LoadingCanvas]", screen);
            Assert.Contains("Title \"Loading...\"", screen);
            Assert.Contains("Progress \"0%\"", screen);
            EngineHost.Run(1);
            Assert.Contains("Progress \"33%\"", Screen());
            EngineHost.Run(2.5f);
            screen = Screen();
            Assert.StartsWith("[IntroCanvas]\n  StageText \"Stage 2\"", screen);
            Assert.Equal(1, GameManager.instance.stage);
            EngineHost.Run(2.5f);
            screen = Screen();
            Assert.StartsWith("[GameCanvas]", screen);
            Assert.Contains("Bullets \"10\"", screen);
            Assert.Contains("TotalBullets \"50\"", screen);
            Assert.Contains("BaseBar <bar 100%>", screen);
            Assert.DoesNotContain("Interstitial", Log);
            NoErrors();
        }

        [Fact]
        public void PlayerMovesAimsFiresAndReloads()
        {
            Play("", 0);
            var start = Player.transform.position;
            // Horizontal 1 for 0.5 s moves about 3 units along +x and turns to yaw 90.
            Cmd("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
            Assert.InRange(Player.transform.position.x - start.x, 2.9f, 3.3f);
            Assert.Equal(90f, Player.transform.eulerAngles.y, 1);

            // Holding Shoot with ShootVertical 1 shows the aiming mark at yaw 0. Walking back with
            // Vertical -1 for 0.48 s covers about 2 units while the yaw stays 0.
            Cmd("press Shoot", "axis ShootVertical 1", "wait 0.1");
            Assert.Contains("aiming", Screen());
            Assert.Equal(0f, Player.transform.eulerAngles.y, 1);
            start = Player.transform.position;
            Cmd("axis Vertical -1", "wait 0.48", "axis Vertical 0");
            Assert.InRange(start.z - Player.transform.position.z, 1.9f, 2.1f);
            Assert.Equal(0f, Player.transform.eulerAngles.y, 1);
            Cmd("release Shoot");
            var bullet = All<Projectile>().Single(p => p.CompareTag("Player"));
            Assert.Equal(0f, bullet.GetComponent<Rigidbody>().velocity.x, 2);
            Assert.True(bullet.GetComponent<Rigidbody>().velocity.z > 0);
            Assert.Contains("Bullets \"9\"", Screen());
            Assert.DoesNotContain("aiming", Screen());

            // Reloading for 1.1 s refills the one spent round, so the magazine returns to 10 and
            // the reserve drops from 50 to 49.
            Cmd("tap RELOAD", "wait 1.1");
            var screen = Screen();
            Assert.Contains("Bullets \"10\"", screen);
            Assert.Contains("TotalBullets \"49\"", screen);

            // Without an aiming line the player still turns while aiming.
            One<PlayerController>().aimingLine = null;
            Cmd("axis ShootVertical 0", "axis ShootHorizontal 1", "press Shoot", "wait 0.1");
            Assert.Equal(90f, Player.transform.eulerAngles.y, 1);
            NoErrors();
        }

        [Fact]
        public void EnemiesComeShootAndFall()
        {
            Play("", 0);
            var enemy = One<EnemyController>().transform;
            float z = enemy.position.z;
            EngineHost.Run(7);
            Assert.True(enemy.position.z < z - 12);
            Assert.True(Player.GetComponent<Destroyable>().health < 100);

            // Enemies are gathered while present, as a fallen one may be removed. Sixty shots 0.2
            // s apart must leave at least one gathered enemy at or below 0 health, and the
            // spawner's two counts summing below 3.
            var seen = new HashSet<Destroyable>();
            Cmd("axis ShootVertical 1");
            for (int i = 0; i < 60; i++)
            {
                seen.UnionWith(All<Destroyable>().Where(d => d.CompareTag("Enemy")));
                Cmd("press Shoot", "release Shoot", "wait 0.2");
            }
            Assert.Contains(seen, enemy => enemy.health <= 0);
            var spawner = One<EnemySpawner>();
            Assert.True(spawner.enemyCount + spawner.currentEnemyCount < 3);
            NoErrors();
        }

        [Fact]
        public void WinningSavesStarsUnlocksAndGoesOn()
        {
            Play("", 0);
            // A win from Play("", 0) shows three stars and saves progress "3". It also logs the
            // progress event, unlocks weapon 1 but not character 1, and writes the progress into
            // player.json.
            End(true);
            var screen = Screen();
            Assert.StartsWith("[WinningCanvas]\n  Title \"You Win\"\n  Star1 <star>\n  Star2 <star>\n  Star3 <star>\n", screen);
            Assert.Contains("tap: NEXT_STAGE, LEAVE", screen);
            Assert.Equal("3", PlayerDataManager.instance.GetProgress());
            Assert.Contains("Event game_progress BeachDefense 0", Log);
            Assert.False(WeaponLibrary.instance.weapons[1].IsLocked());
            Assert.True(CharacterLibrary.instance.characters[1].IsLocked());
            Assert.Contains("\"progress\":\"3\"", File.ReadAllText(Path.Combine(data, "player.json")));

            Cmd("tap NEXT_STAGE", "wait 6");
            Assert.Equal(1, GameManager.instance.stage);
            Assert.Contains("Bullets \"10\"", Screen());
            NoErrors();
        }

        [Fact]
        public void LosingRestartsOrLeaves()
        {
            // Starting with progress "33", a loss leaves it unchanged.
            Play("33", 2);
            End(false);
            var screen = Screen();
            Assert.StartsWith("[LosingCanvas]\n  Title \"You Lose\"", screen);
            Assert.Contains("tap: RESTART, LEAVE, NO_ADS", screen);
            Assert.Equal("33", PlayerDataManager.instance.GetProgress());

            // A seed that rolls no ad lets RESTART go straight on. After 6 s, stage 2 runs again
            // with the base at full.
            Random.InitState(Seed(false));
            Cmd("tap RESTART", "wait 6");
            Assert.Equal(2, GameManager.instance.stage);
            Assert.Equal(1f, GameManager.instance.basePercent);
            End(false);
            Cmd("tap LEAVE", "wait 1");
            Assert.StartsWith("[MainCanvas]", Screen());
            NoErrors();
        }

        [Fact]
        public void PauseStopsThePlayAndResumeGoesOn()
        {
            Play("", 0);
            Cmd("tap PAUSE", "wait 0.5");
            var screen = Screen();
            Assert.StartsWith("[PauseCanvas]\n  Title \"Pause\"", screen);
            Assert.Contains("tap: RESUME, LEAVE", screen);
            Assert.True(GameManager.instance.isPaused);
            // While paused, Horizontal input for 0.5 s leaves the player where it was; after
            // resuming, the same input moves it more than 2 units.
            var at = Player.transform.position;
            Cmd("axis Horizontal 1", "wait 0.5");
            Assert.Equal(at, Player.transform.position);

            Cmd("tap RESUME", "wait 1.2");
            Assert.StartsWith("[GameCanvas]", Screen());
            Assert.False(GameManager.instance.isPaused);
            Cmd("wait 0.5");
            Assert.True(Player.transform.position.x > at.x + 2);
        }

        [Fact]
        public void NoAdsIsBoughtOnlyWhenPaid()
        {
            Play("", 0);
            End(false);
            // With answerPaid false the purchase is logged as not paid and the flag stays off.
            // Once it is set, the next tap stores no ads.
            Cmd("tap NO_ADS");
            Assert.Contains("[StoreManager] Buy no_ads: not paid", Log);
            Assert.False(PlayerDataManager.instance.GetNoAds());
            StoreManager.instance.answerPaid = true;
            Cmd("tap NO_ADS");
            Assert.True(PlayerDataManager.instance.GetNoAds());
            // Even with a seed that rolls an ad, RESTART shows no interstitial once no ads is
            // owned, and the flag survives Restart.
            Random.InitState(Seed(true));
            Cmd("tap RESTART");
            Assert.DoesNotContain("Interstitial", Log);
            Restart();
            Assert.True(PlayerDataManager.instance.GetNoAds());
        }

        [Fact]
        public void BannerAndInterstitialAds()
        {
            Play("", 0);
            Assert.False(AdsManager.instance.isBannerShown);
            End(false);
            // A seed that rolls an ad makes RESTART show an interstitial first. The loading canvas
            // only appears after the ad closes, by 1.05 s.
            Random.InitState(Seed(true));
            Cmd("tap RESTART");
            Assert.Contains("[AdsManager] Interstitial ad shown", Log);
            Assert.DoesNotContain("[LoadingCanvas]", Screen());
            EngineHost.Run(1.05f);
            Assert.Contains("[AdsManager] Interstitial ad closed", Log);
            Assert.StartsWith("[LoadingCanvas]", Screen());

            // Split yields one more piece than there are matches. Equal piece counts before and
            // after mean LEAVE, with a no-ad seed, showed no new interstitial.
            int shown = Log.Split("Interstitial ad shown").Length;
            EngineHost.Run(6);
            End(false);
            Random.InitState(Seed(false));
            Cmd("tap LEAVE", "wait 1");
            Assert.Equal(shown, Log.Split("Interstitial ad shown").Length);
            // The banner shows on the armory screen and is hidden again after BACK.
            Cmd("tap ARMORY", "wait 2.5");
            Assert.True(AdsManager.instance.isBannerShown);
            Cmd("tap BACK", "wait 2.5");
            Assert.False(AdsManager.instance.isBannerShown);
        }
    }
}
