/*
 * Spawns a stage's quota of foot enemies, vehicles and tanks at random spawn points. Setup loads
 * the quota and the cap on living enemies. Update waits for spawnDelay and then the per-spawn
 * timer, and spawns one enemy at a time while the living count is below maxCount. Spawned enemies
 * call EnemyDead, and HasMoreEnemy tells callers whether anything is still alive or left to spawn.
 * The spawner registers with GameManager while enabled; StageInfo holds the same four quota
 * numbers.
 */
using TeltaNix.Shooting.Character;
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Shooting.Manager
{
    public class EnemySpawner : MonoBehaviour
    {
        public Transform[] spawnPoints;

        public int enemyCount;
        public int vehicleCount;
        public int tankCount;
        public int maxCount;
        public float spawnDelay;
        public float spawnInterval;

        [Header("Debug")]
        public int currentEnemyCount;
        public float spawnTimer;

        public bool isReady { get; private set; }

        private void OnEnable()
        {
            if (GameManager.IsInstanceExists)
            {
                GameManager.instance.RegisterSpawner(this);
            }
        }

        private void OnDisable()
        {
            if (GameManager.IsInstanceExists)
            {
                GameManager.instance.RemoveSpawner(this);
            }
        }

        private void Update()
        {
            // Both timers tick every frame; spawnDelay is never set again here, so it only delays
            // the first spawn.
            spawnDelay -= Time.deltaTime;
            spawnTimer -= Time.deltaTime;
            if (spawnDelay > 0 || spawnTimer > 0)
            {
                return;
            }

            // A maxCount of zero or less means there is no cap.
            if (currentEnemyCount < maxCount || maxCount <= 0)
            {
                if (enemyCount > 0 || vehicleCount > 0 || tankCount > 0)
                {
                    SpawnEnemy();
                }
            }
        }

        /// <summary>
        /// spawnDelay is not touched here, so an initial delay set beforehand still applies.
        /// </summary>
        public void Setup(int enemy, int vehicle, int tank, int max)
        {
            currentEnemyCount = 0;
            spawnTimer = 0;
            enemyCount = enemy;
            vehicleCount = vehicle;
            tankCount = tank;
            maxCount = max;
            isReady = true;
        }

        public bool HasMoreEnemy()
        {
            // Stays true while any enemy is alive or any quota remains.
            return currentEnemyCount > 0 ||
                enemyCount > 0 ||
                vehicleCount > 0 ||
                tankCount > 0;
        }

        public void EnemyDead()
        {
            currentEnemyCount--;
        }

        private void SpawnEnemy()
        {
            Transform point = GetSpawnPoint();
            EnemyType enemyType = PickEnemyToSpawn();
            EnemyStruct enemyStruct = GameManager.instance.GetEnemyStruct(enemyType);
            EnemyController enemyController = SpawnEnemyAtPostion(enemyStruct, point);

            // Vehicles are spawned without a weapon.
            if (enemyType != EnemyType.Vehicle)
            {
                enemyController.EquipWeapon(enemyStruct.enemyWeapon, true);
            }

            enemyController.SetReady();
        }

        private EnemyType PickEnemyToSpawn()
        {
            EnemyType enemyType = EnemyType.Enemy;
            int totalEnemy = enemyCount + vehicleCount + tankCount;
            // This is a weighted pick: with 3 enemies, 1 vehicle and 1 tank the total is 5, so 0–2
            // gives an enemy, 3 a vehicle and 4 a tank. The matching count drops by one.
            int pickedEnemy = Random.Range(0, totalEnemy);
            if (pickedEnemy < enemyCount)
            {
                enemyCount--;
            }
            else if (pickedEnemy < enemyCount + vehicleCount)
            {
                vehicleCount--;
                enemyType = EnemyType.Vehicle;
            }
            else
            {
                tankCount--;
                enemyType = EnemyType.Tank;
            }
            return enemyType;
        }

        private Transform GetSpawnPoint()
        {
            if (spawnPoints.Length == 0)
            {
                // With no spawn points, enemies appear at the spawner's own position.
                return this.transform;
            }
            return spawnPoints[Random.Range(0, spawnPoints.Length)];
        }

        private EnemyController SpawnEnemyAtPostion(EnemyStruct enemyStruct, Transform point)
        {
            EnemyController newEnemy = Instantiate(enemyStruct.enemyPrefab);
            if (newEnemy != null)
            {
                newEnemy.transform.position = point.transform.position;
                newEnemy.Setup(this, enemyStruct.enemyAI, enemyStruct.enemyFactor);
                // The alive count and the timer change only when an enemy was made.
                currentEnemyCount++;
                // The next spawn comes after 90 to 110 percent of the interval; for example, 2
                // seconds gives 1.8 to 2.2.
                spawnTimer = spawnInterval * Random.Range(0.9f, 1.1f);
            }

            return newEnemy;
        }
    }

    [System.Serializable]
    public class StageInfo
    {
        public int enemyCount;
        public int vehicleCount;
        public int tankCount;
        public int maxCount;
    }
}
