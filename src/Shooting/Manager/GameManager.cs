/*
 * Runs one shooting stage from start to result. Start waits until the Library, CharacterLibrary
 * and WeaponLibrary singletons exist. StartStage then spawns the chosen character, arms it, scales
 * the base's health and configures the EnemySpawner from the StageInfo entry. Each frame Update
 * checks whether the round is over; when it is, Update raises GameOver with the win flag and, on a
 * win, stores a star count through Library. Spawners register into a list that Update consults for
 * remaining enemies. GetEnemy and GetEnemyStruct let spawners pick prefabs, weapons and AI by
 * stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Localization;
using TeltaNix.Audio;

namespace TeltaNix.Shooting.Manager
{
    public class GameManager : Singleton<GameManager>
    {
        [Header("Minimap")]
        public bl_MiniMap minimap;

        [Header("Stage Info")]
        public StageInfo[] stageList;

        public static event Action PlayerRevived;
        /// <summary>
        /// Raised once per round by Update, with true for a win; PoseManager listens to it to hide
        /// the weapon and play an end animation.
        /// </summary>
        public static event Action<bool> GameOver;

        /// <summary>
        /// Null while stage is still -1 or outside stageList, so it only has a value after
        /// StartStage accepts an index.
        /// </summary>
        public StageInfo stageInfo
        {
            get
            {
                if (stage < 0 || stage >= stageList.Length)
                {
                    return null;
                }

                return stageList[stage];
            }
        }
        public bool isPaused { get; private set; }
        public bool isGameOver { get; private set; }
        /// <summary>
        /// A win needs both the player and the base alive; if either Destroyable is missing, this
        /// reads as a loss.
        /// </summary>
        public bool isGameWin
        {
            get
            {
                if (playerHealth == null || baseHealth == null)
                {
                    return false;
                }

                return playerHealth.health > 0 && baseHealth.health > 0;
            }
        }
        /// <summary>
        /// Reads 0 when no player Destroyable was found, which Update treats the same as the player
        /// being down.
        /// </summary>
        public float playerPercent
        {
            get
            {
                if (playerHealth != null)
                {
                    return playerHealth.healthPercent;
                }
                else
                {
                    return 0;
                }
            }
        }
        public float basePercent
        {
            get
            {
                if (baseHealth != null)
                {
                    return baseHealth.healthPercent;
                }
                else
                {
                    return 0;
                }
            }
        }
        public PlayerController player { get; private set; }

        [Header("Enemies")]
        public EnemyController[] enemyPrefabs;
        public EnemyController[] vehiclePrefabs;
        public EnemyController[] tankPrefabs;

        [Header("Enemy Weapons")]
        public WeaponData[] enemyWeapons;
        public WeaponData[] tankTurrets;

        private EnemySpawner spawner;

        private PoseManager playerPoseManager;
        private Destroyable playerHealth;
        private Destroyable baseHealth;

        /// <summary>
        /// Stays -1 until StartStage accepts an index, and it feeds the stage-based picks in
        /// GetEnemyStruct.
        /// </summary>
        [HideInInspector] public int stage = -1;
        /// <summary>
        /// Filled by RegisterSpawner; HasMoreEnemy reads this list, not the spawner field.
        /// </summary>
        private List<EnemySpawner> spawners = new List<EnemySpawner>();

        protected override void Awake()
        {
            base.Awake();

            // The EnemySpawner on this same GameObject; StartStage configures it, and Update waits
            // for it to be enabled and ready.
            spawner = GetComponent<EnemySpawner>();
        }

        private IEnumerator Start()
        {
            // Polls at each end of frame, because StartStage reads the saved stage, the chosen
            // character and the chosen weapon from these singletons.
            while (!Library.IsInstanceExists || !CharacterLibrary.IsInstanceExists || !WeaponLibrary.IsInstanceExists)
            {
                yield return new WaitForEndOfFrame();
            }

            StartStage(Library.instance.current.currentStage);
        }

        private void Update()
        {
            // Nothing is judged until the spawner is running and ready, and nothing after the
            // round has ended, so GameOver fires once per round.
            if (!spawner.enabled || !spawner.isReady || isGameOver)
            {
                return;
            }
            
            // The round goes on while any registered spawner still has enemies and both the player
            // and the base have health.
            if (HasMoreEnemy() && playerPercent > 0 && basePercent > 0)
            {
                return;
            }

            // isPaused is set here so gameplay that checks it stops; GameOver is raised before
            // progress is saved.
            isGameOver = true;
            isPaused = true;
            GameOver?.Invoke(isGameWin);

            if (isGameWin)
            {
                // Winning earns one star, plus one each for keeping the player and the base above
                // half health. For example, player 0.6 and base 0.4 give 2 stars; exactly 0.5
                // earns no bonus.
                int starObtained = 1;
                if (playerPercent > 0.5f)
                {
                    starObtained++;
                }
                if (basePercent > 0.5f)
                {
                    starObtained++;
                }

                Library.instance.current.UpdateProgress(stage, starObtained);
            }
        }

        private void StartStage(int stage)
        {
            // An index outside stageList leaves the game instead of starting a stage; without a
            // DALDANOManager this just returns.
            if (stage < 0 || stage >= stageList.Length)
            {
                if (DALDANOManager.IsInstanceExists)
                {
                    DALDANOManager.instance.LeaveGame();
                }

                return;
            }

            this.stage = stage;

            Character character = CharacterLibrary.instance.currentCharacter;
            if (character != null)
            {
                // The character's prefab is spawned at a fixed point and becomes the minimap's
                // target.
                PoseManager pose = Instantiate(character.playerPrefab);
                if (pose != null)
                {
                    playerHealth = pose.GetComponent<Destroyable>();
                    if (playerHealth != null)
                    {
                        playerHealth.SetHealth(playerHealth.health);
                    }
                    pose.transform.position = new Vector3(82f, 0f, -40f);
                    if (minimap != null)
                    {
                        minimap.m_Target = pose.gameObject;
                    }

                    player = pose.GetComponent<PlayerController>();
                    if (player != null)
                    {
                        // Equips the weapon selected in WeaponLibrary and reloads it before
                        // SetReady; the round is unpaused only when a PlayerController is found.
                        player.EquipWeapon(WeaponLibrary.instance.currentWeapon.WeaponData, true);
                        player.Reload();
                        player.SetReady();
                        isPaused = false;
                    }
                }
            }

            // The base is found by its "Base" tag, the same tag that enemy projectiles accept as a
            // target.
            GameObject baseObject = GameObject.FindGameObjectWithTag("Base");
            if (baseObject != null)
            {
                baseHealth = baseObject.GetComponent<Destroyable>();
                // The base gets twice the player's health; without one it keeps its own.
                if (playerHealth != null)
                {
                    baseHealth.SetHealth(playerHealth.health * 2);
                }
            }

            if (spawner != null)
            {
                // Enemy, vehicle and tank counts and maxCount come from the current StageInfo;
                // enabling the spawner lets Update start its checks once the spawner reports
                // ready.
                spawner.Setup(stageInfo.enemyCount, stageInfo.vehicleCount, stageInfo.tankCount, stageInfo.maxCount);
                spawner.enabled = true;
            }

            isGameOver = false;
        }

        public void Pause()
        {
            // Toggles, so one call pauses and the next resumes.
            isPaused = !isPaused;
        }

        public void RestartGame()
        {
            if (DALDANOManager.IsInstanceExists)
            {
                DALDANOManager.instance.EnterGame(true);
            }
        }

        public void NextStage()
        {
            if (Library.IsInstanceExists)
            {
                // Without a Library the index is not advanced, but the game is still entered again
                // below.
                Library.instance.SetCurrentStage(stage + 1);
            }

            if (DALDANOManager.IsInstanceExists)
            {
                DALDANOManager.instance.EnterGame(true);
            }
        }

        public void Reload()
        {
            if (player != null)
            {
                player.Reload();
            }
        }

        public EnemyController GetEnemy(EnemyType type)
        {
            switch (type)
            {
                case EnemyType.Enemy:
                    // Uniform pick from the matching prefab array; unknown types return null.
                    return enemyPrefabs[UnityEngine.Random.Range(0, enemyPrefabs.Length)];
                case EnemyType.Vehicle:
                    return vehiclePrefabs[UnityEngine.Random.Range(0, vehiclePrefabs.Length)];
                case EnemyType.Tank:
                    return tankPrefabs[UnityEngine.Random.Range(0, tankPrefabs.Length)];
                default:
                    return null;
            }
        }

        public EnemyStruct GetEnemyStruct(EnemyType type)
        {
            // Every pick below passes the stage, integer-divided by stageList.Length over the
            // number of choices, to Tools.GaussRandom, so the choices depend on how far into the
            // stage list the game is.
            EnemyStruct enemyStruct = new EnemyStruct();
            EnemyController[] prefabs;
            WeaponData[] weapons;

            switch (type)
            {
                case EnemyType.Enemy:
                    prefabs = enemyPrefabs;
                    weapons = enemyWeapons;
                    // With 15 stages the divisor is 15 / 3 = 5, so stage 7 passes 1. A result of 0
                    // maps to BASE_ONLY, 1 to DEFENSIVE, and anything else to OFFENSIVE.
                    int aiIndex = Tools.GaussRandom(stage / (stageList.Length / 3), 3, 2.5f);
                    if (aiIndex == 0)
                    {
                        enemyStruct.enemyAI = EnemyAI.BASE_ONLY;
                    }
                    else if (aiIndex == 1)
                    {
                        enemyStruct.enemyAI = EnemyAI.DEFENSIVE;
                    }
                    else
                    {
                        enemyStruct.enemyAI = EnemyAI.OFFENSIVE;
                    }

                    break;
                case EnemyType.Vehicle:
                    prefabs = vehiclePrefabs;
                    // Vehicles carry no weapon: the one-element null array keeps weapons assigned,
                    // and the weapon pick below is skipped for them.
                    weapons = new WeaponData[] { null };
                    enemyStruct.enemyAI = EnemyAI.BASE_ONLY;
                    break;
                case EnemyType.Tank:
                    prefabs = tankPrefabs;
                    weapons = tankTurrets;
                    enemyStruct.enemyAI = EnemyAI.BASE_ONLY;
                    break;
                default:
                    // Unknown types get an empty struct with no prefab.
                    return enemyStruct;
            }

            // The divisions are integer: with 15 stages and 4 prefabs the divisor is 15 / 4 = 3,
            // so stage 7 passes 2.
            int prefabIndex = Tools.GaussRandom(stage / (stageList.Length / prefabs.Length), prefabs.Length, 2.5f);
            enemyStruct.enemyPrefab = prefabs[prefabIndex];
            if (type != EnemyType.Vehicle)
            {
                int weaponIndex = Tools.GaussRandom(stage / (stageList.Length / weapons.Length), weapons.Length, 2.5f);
                enemyStruct.enemyWeapon = weapons[weaponIndex];
            }
            // enemyFactor is picked the same way as the AI level, passing 5 as the count.
            enemyStruct.enemyFactor = Tools.GaussRandom(stage / (stageList.Length / 5), 5, 2.5f);

            return enemyStruct;
        }

        private bool HasMoreEnemy()
        {
            bool hasEnemy = false;
            // Stops at the first spawner that reports enemies; with no registered spawners this
            // returns false, which ends the round on Update's next check.
            foreach (EnemySpawner spawner in spawners)
            {
                if (spawner.HasMoreEnemy())
                {
                    hasEnemy = true;
                    break;
                }
            }

            return hasEnemy;
        }

        public void RegisterSpawner(EnemySpawner spawner)
        {
            // Adds without checking for duplicates; RemoveSpawner removes one occurrence.
            spawners.Add(spawner);
        }

        public void RemoveSpawner(EnemySpawner spawner)
        {
            spawners.Remove(spawner);
        }
    }
}
