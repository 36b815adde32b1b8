/*
 * Drives a stage of the shooting game inside the engine host and checks the rules that playing
 * rests on: stars at game over, the spawner's timing, cap and mix, enemy structs per stage, turret
 * recoil and weapon reloading. Most tests call Stage first, then advance simulated time with
 * EngineHost.Run or Frame before asserting. Handlers added to static events are removed in
 * finally, so a failing test leaves no handler behind for later tests. Menu reseeds Random with 7,
 * which keeps the averages and pick counts inside their fixed ranges.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.UI;
using TeltaNix.Shooting.Weapon;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules that playing a stage rests on.
    /// </summary>
    public class GameRules : Host
    {
        /// <summary>
        /// From the menu straight into a stage, as a stage button does, without the waits.
        /// </summary>
        private void Stage()
        {
            // Category 0 is selected before EnterGame(false), and the 0.1 s run lets the scene's
            // start-up frames happen before the stage number is read.
            Menu();
            Library.instance.SelectCategory(0);
            DALDANOManager.instance.EnterGame(false);
            EngineHost.Run(0.1f);
            Assert.Equal(0, GameManager.instance.stage);
        }

        /// <summary>
        /// Takes the first object with the tag, so the scene must carry exactly the Player and Base
        /// objects this relies on, each with a Destroyable.
        /// </summary>
        private static Destroyable Tagged(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Destroyable>();

        /// <summary>
        /// Builds a fresh list on every read, so each count reflects the objects alive at that
        /// frame.
        /// </summary>
        private static List<EnemyController> Enemies => All<EnemyController>().ToList();

        /// <summary>
        /// With the base at 200 health, as AStageStartsForAPlayerWithoutHealth asserts, 100 base
        /// damage leaves exactly half and already loses star 3. On the player side, 40 damage keeps
        /// star 2 and 50 loses it. 100 player damage loses the stage: no progress digit and no
        /// winning canvas.
        /// </summary>
        [Theory]
        [InlineData(0, 0, "3", true, true)]
        [InlineData(40, 0, "3", true, true)]
        [InlineData(50, 0, "2", false, true)]
        [InlineData(0, 100, "2", true, false)]
        [InlineData(60, 120, "1", false, false)]
        [InlineData(100, 0, "", false, false)]
        public void StarsCountPlayerAndBaseAboveHalf(float playerDamage, float baseDamage, string progress, bool star2, bool star3)
        {
            Stage();
            // Stays null only if GameOver never fires, and every row expects true or false, so a
            // missing event fails the test.
            bool? won = null;
            System.Action<bool> over = win => won = win;
            GameManager.GameOver += over;
            try
            {
                Tagged("Player").ChangeHealth(-playerDamage);
                Tagged("Base").ChangeHealth(-baseDamage);
                // An empty setup leaves nothing to spawn, and the test expects the next frame to
                // end the stage and score it.
                One<EnemySpawner>().Setup(0, 0, 0, 0);
                EngineHost.Frame();
            }
            finally
            {
                GameManager.GameOver -= over;
            }
            Assert.Equal((bool?)(progress != ""), won);
            Assert.Equal(progress, PlayerDataManager.instance.GetProgress());
            // The 3.5 s run lets the winning canvas appear and finish fading in, which the alpha
            // check then confirms.
            EngineHost.Run(3.5f);
            var canvas = All<WinningCanvas>().SingleOrDefault();
            Assert.Equal(progress != "", canvas != null);
            if (canvas != null)
            {
                // Each star and its undone marker must be in opposite states.
                Assert.Equal(new[] { star2, !star2, star3, !star3 }, new[] { canvas.star2.activeSelf, canvas.target2_undone.activeSelf, canvas.star3.activeSelf, canvas.target3_undone.activeSelf });
                Assert.Equal(1f, canvas.GetComponent<CanvasGroup>().alpha);
            }
        }

        [Fact]
        public void SpawnerWaitsPacesCapsAndCounts()
        {
            // Nothing appears in the first 2.8 s and one enemy is there by 3.0 s. After it is
            // killed, 1.1 s is enough for it to leave the scene and for currentEnemyCount to
            // return to 0.
            Stage();
            var spawner = One<EnemySpawner>();
            EngineHost.Run(2.8f);
            Assert.Empty(Enemies);
            EngineHost.Run(0.2f);
            Assert.Single(Enemies).GetComponent<Destroyable>().ChangeHealth(-1000);
            EngineHost.Run(1.1f);
            Assert.Empty(Enemies);
            Assert.Equal(0, spawner.currentEnemyCount);

            // Keeps every enemy ever seen, because killed ones leave Enemies, while alive counts
            // only those with health above zero, since a dead enemy can linger for a frame.
            var made = new HashSet<EnemyController>();
            System.Func<int> alive = () =>
            {
                made.UnionWith(Enemies);
                return Enemies.Count(e => e.GetComponent<Destroyable>().health > 0);
            };
            spawner.spawnInterval = 0.5f;
            // The five names checked later match reading the first three arguments as Enemy,
            // Vehicle and Tank counts, and the fourth matches the cap of two alive.
            spawner.Setup(2, 2, 1, 2);
            EngineHost.Frame();
            Assert.Equal(1, alive());
            // At 0.44 s the 0.5 s interval has not passed, so there is still one; by 0.56 s the
            // second has come.
            EngineHost.Run(0.44f);
            Assert.Equal(1, alive());
            EngineHost.Run(0.12f);
            Assert.Equal(2, alive());
            EngineHost.Run(1);
            Assert.Equal(2, alive());
            Enemies[0].GetComponent<Destroyable>().ChangeHealth(-1000);
            EngineHost.Run(0.04f);
            Assert.Equal(2, alive());
            // Two first spawns plus the one that replaced the kill.
            Assert.Equal(3, made.Count);
            // After maxCount is set to 0, the test expects the two remaining queued units to spawn
            // with no cap, giving four alive and five made.
            spawner.maxCount = 0;
            EngineHost.Run(1.2f);
            Assert.Equal(4, alive());
            Assert.Equal(new[] { "Enemy(Clone)", "Enemy(Clone)", "Tank(Clone)", "Vehicle(Clone)", "Vehicle(Clone)" }, made.Select(e => e.name).OrderBy(n => n));
            Assert.All(made, e => Assert.Equal(e.name == "Vehicle(Clone)", e.currentWeapon == null));
            Assert.Equal(4, spawner.currentEnemyCount);
            Assert.True(spawner.HasMoreEnemy());
            foreach (var enemy in Enemies)
            {
                enemy.GetComponent<Destroyable>().ChangeHealth(-1000);
            }
            // With all killed and the queue spent, HasMoreEnemy turns false and the game ends.
            EngineHost.Run(0.04f);
            Assert.False(spawner.HasMoreEnemy());
            Assert.True(GameManager.instance.isGameOver);
        }

        [Fact]
        public void SpawnerPicksEachQueuedUnitAlike()
        {
            Stage();
            var spawner = One<EnemySpawner>();
            spawner.spawnDelay = 0;
            var picks = new Dictionary<string, int> { ["Enemy(Clone)"] = 0, ["Vehicle(Clone)"] = 0, ["Tank(Clone)"] = 0 };
            // Each round queues one Enemy, two Vehicles and one Tank, takes the single unit
            // spawned on the next frame, then destroys it and lets a frame pass so the next round
            // sees only its own unit. Each of the four queued entries being equally likely gives
            // about 100, 200 and 100 out of 400.
            for (int i = 0; i < 400; i++)
            {
                spawner.Setup(1, 2, 1, 0);
                EngineHost.Frame();
                var enemy = Enemies.Single();
                picks[enemy.name]++;
                Object.Destroy(enemy.gameObject);
                EngineHost.Frame();
            }
            Assert.InRange(picks["Enemy(Clone)"], 70, 130);
            Assert.InRange(picks["Vehicle(Clone)"], 160, 240);
            Assert.InRange(picks["Tank(Clone)"], 70, 130);
        }

        [Theory]
        [InlineData(0, EnemyAI.BASE_ONLY, "EnemyRifle", 0.3, 0.9)]
        [InlineData(5, EnemyAI.DEFENSIVE, "EnemyRifle", 1.7, 2.3)]
        [InlineData(11, EnemyAI.OFFENSIVE, "EnemyGun", 3.1, 3.7)]
        public void EnemyStructsClimbWithTheStage(int stage, EnemyAI ai, string weapon, double low, double high)
        {
            Stage();
            var game = GameManager.instance;
            game.stage = stage;
            // Six hundred samples keep the average factor near 0.6, 2.0 and 3.4 for stages 0, 5
            // and 11, the middles of the rows' ranges, and make the most common AI and weapon
            // stable.
            var enemies = Enumerable.Range(0, 600).Select(_ => game.GetEnemyStruct(EnemyType.Enemy)).ToList();
            Assert.All(enemies, e => Assert.Same(Prefabs.Enemy, e.enemyPrefab));
            Assert.All(enemies, e => Assert.InRange(e.enemyFactor, 0, 4));
            Assert.InRange(enemies.Average(e => e.enemyFactor), low, high);
            // The most frequent value wins; the rows expect the AI and weapon to shift with the
            // stage.
            Assert.Equal(ai, enemies.GroupBy(e => e.enemyAI).OrderByDescending(g => g.Count()).First().Key);
            Assert.Equal(weapon, enemies.GroupBy(e => e.enemyWeapon.weaponName).OrderByDescending(g => g.Count()).First().Key);

            // Vehicles and tanks do not vary with the stage: a vehicle has no weapon, a tank
            // always carries the tank cannon, and both use BASE_ONLY.
            var vehicle = game.GetEnemyStruct(EnemyType.Vehicle);
            Assert.Same(Prefabs.Vehicle, vehicle.enemyPrefab);
            Assert.Null(vehicle.enemyWeapon);
            Assert.Equal(EnemyAI.BASE_ONLY, vehicle.enemyAI);
            var tank = game.GetEnemyStruct(EnemyType.Tank);
            Assert.Same(Prefabs.TankCannon, tank.enemyWeapon);
            Assert.Equal(EnemyAI.BASE_ONLY, tank.enemyAI);
            // An EnemyType cast from 9 must yield a struct with no prefab rather than throw.
            Assert.Null(game.GetEnemyStruct((EnemyType)9).enemyPrefab);
        }

        [Fact]
        public void AStageStartsForAPlayerWithoutHealth()
        {
            Menu();
            // The Soldier prefab loses its PlayerHealth before the stage starts, yet the spawner
            // must still run, the base must get its 200 health, and no ERROR may be logged.
            Object.Destroy(Prefabs.Soldier.GetComponent<PlayerHealth>());
            Stage();
            Assert.True(One<EnemySpawner>().enabled);
            Assert.Equal(200, Tagged("Base").health);
            NoErrors();
        }

        [Fact]
        public void TurretKicksAwayFromItsTarget()
        {
            Stage();
            var prefabTurret = Obj("Turret").transform;
            // Gives the Tank prefab a turret, a target and a recoil curve falling from 1 to 0, so
            // each spawned tank copies them and its turret moves at a shot and settles back.
            prefabTurret.SetParent(Prefabs.Tank.transform, false);
            Prefabs.Tank.turretTransform = prefabTurret;
            Prefabs.Tank.targetTransform = Obj("Target").transform;
            Prefabs.Tank.m_FireRecoilCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            var spawner = One<EnemySpawner>();
            spawner.spawnDelay = 0;
            spawner.Setup(0, 0, 1, 0);
            EngineHost.Run(1);
            var tank = Enemies.Single().transform;
            var turret = tank.GetComponent<EnemyController>().turretTransform;
            // The second shot, once the tank has stopped turning.
            for (int i = 0; i < 1000 && turret.localPosition == Vector3.zero; i++)
            {
                EngineHost.Frame();
            }
            var kick = turret.position - tank.position;
            var player = Tagged("Player").transform.position - tank.position;
            Assert.True(kick.magnitude > 0.1f);
            // A negative dot product means the kick points away from the player's side of the
            // tank.
            Assert.True(Vector3.Dot(kick, player) < 0);
        }

        [Fact]
        public void EmptyMagazineReloadsItselfAndReloadingHoldsFire()
        {
            Stage();
            EngineHost.Run(1);
            var player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
            var rifle = player.currentWeapon;
            Assert.Equal(10, rifle.bullets);
            // Ten taps empty the ten-round magazine.
            for (int i = 0; i < 10; i++)
            {
                Cmd("press Shoot", "release Shoot");
            }
            Assert.True(rifle.Empty());
            // A tap on an empty magazine starts a reload. The magazine is still empty after the
            // half-second wait, another tap and a manual Reload, and full half a second later.
            Cmd("press Shoot", "release Shoot", "wait 0.5", "press Shoot", "release Shoot");
            GameManager.instance.Reload();
            Assert.Equal(0, rifle.bullets);
            EngineHost.Run(0.5f);
            Assert.Equal(10, rifle.bullets);
            Assert.Equal(40, rifle.bulletsLeft);
            // One shot leaves nine rounds. The tap made during the manual Reload must not fire, so
            // after it the magazine holds ten and only one round came from the reserve of 40.
            Cmd("press Shoot", "release Shoot");
            GameManager.instance.Reload();
            Cmd("press Shoot", "release Shoot", "wait 1");
            Assert.Equal((10, 39), (rifle.bullets, rifle.bulletsLeft));
        }

        [Theory]
        [InlineData(100, 30, 25, 30, 70, 30, 45)]
        [InlineData(20, 30, 5, 20, 0, 15, 0)]
        [InlineData(31, 30, 1, 30, 1, 30, 0)]
        [InlineData(30, 30, 30, 30, 0, 0, 0)]
        public void ReloadReturnsUnfiredRoundsAndFillsTheMagazine(int total, int magazine, int fired, int loaded, int left, int loaded2, int left2)
        {
            var data = ScriptableObject.CreateInstance<WeaponData>();
            data.totalBullets = total;
            data.magazineSize = magazine;
            var weapon = new WeaponEquipped(data);
            // A new weapon starts with an empty magazine, and HasMoreBullets is expected to be
            // true exactly when the reserve is above zero.
            Assert.True(weapon.Empty());
            weapon.Reload();
            Assert.Equal((loaded, left, left > 0), (weapon.bullets, weapon.bulletsLeft, weapon.HasMoreBullets()));
            for (int i = 0; i < fired; i++)
            {
                weapon.Fired();
            }
            weapon.Reload();
            Assert.Equal((loaded2, left2), (weapon.bullets, weapon.bulletsLeft));
        }
    }
}
