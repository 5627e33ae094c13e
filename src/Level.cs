/*
 * Builds one level's enemy line-up by weighted random choice and then steps through it.
 * GenerateEnemies fills EnemyQueue from StaticData.Monsters and records the chosen ids in
 * EnemyIds. EnemyDefeated then moves NextEnemy into CurrentEnemy and dequeues a new NextEnemy.
 * Once the queue is empty it calls OnAllEnemiesDead, so that callback must be set before Begin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Level class that is spawned on each level change.
/// </summary>
public class Level {
    public Queue<Monster> EnemyQueue;
    public int TotalNumberOfEnemies;
    public List<int> EnemyIds;
    /// <summary>
    /// Set on the first GenerateEnemies call, so later calls only reset EnemyIds and queue nothing.
    /// </summary>
    private bool isActive;
    private float levelNumber;
    public Monster CurrentEnemy, NextEnemy;
    public Action OnAllEnemiesDead;

    public Level(int levelNumber) {
        EnemyQueue = new Queue<Monster>();
        this.levelNumber = levelNumber;
        TotalNumberOfEnemies = StaticData.ApproximateLevelLength(levelNumber);
    }

    public float DistanceToNext {
        // DumpyMoveSpeed times ScaleWidth times one plus a random 3 to 7: with ScaleWidth 1 and
        // speed 2 the result lies between 8 and 16.
        get { return StaticData.DumpyMoveSpeed * (StaticData.ScaleWidth + UnityEngine.Random.Range(3f, 7f) * StaticData.ScaleWidth); }
    }


    public void Begin() {
        GenerateEnemies();
    }

    public void End() {
        EnemyQueue.Clear();
    }

    public float LevelNumber {
        // Rises as the queue empties: with levelNumber 3, ten enemies and an empty queue it is 3 +
        // 1 - 1/10 = 3.9 plus LevelOffset, which is the value the weights below are read at.
        get { return levelNumber + 1 - (float)(EnemyQueue.Count + 1) / TotalNumberOfEnemies + StaticData.LevelOffset; }
        set { levelNumber = value; }
    }

    public void GenerateEnemies() {
        EnemyIds = new List<int>();
        if (!isActive) {
            isActive = true;
            var enemies = new Dictionary<int, float>();
            foreach (var enemy in StaticData.Monsters) {
                float weight = enemy.ChanceByLevel(LevelNumber);
                if (weight > 0) {
                    enemies.Add(enemy.Id, weight);
                }
            }

            float totalWeight = 0;
            foreach (var pair in enemies) {
                totalWeight += pair.Value;
            }


            var availableEnemies = new Dictionary<int, float>();
            float currentWeight = 0;
            bool IsFirstEnemy = true;
            
            while (EnemyQueue.Count < TotalNumberOfEnemies) {
                // Fallback id kept when the walk below picks nothing, such as when a skipped Door
                // share leaves val above the cumulative total.
                int nextKey = 24;
                if (IsFirstEnemy) {
                    foreach (var pair in enemies) {
                        // Only raw weights above 4 enter the pool, each as a share of the total of
                        // all positive weights: with weights 6, 3 and 5 the pool holds 6/14 and
                        // 5/14, and currentWeight is 11/14.
                        if (pair.Value > 4.0f) {
                            availableEnemies.Add(pair.Key, pair.Value / totalWeight);
                            currentWeight += (pair.Value / totalWeight);
                        }
                    }
                    IsFirstEnemy = false;
                }
                // Draws within the sum of the kept shares, which the cumulative walk below adds up to.
                float val = UnityEngine.Random.Range(0, currentWeight);
                float cumulativeWeight = 0;
                foreach (var pair in availableEnemies.ToArray()) {
                    if (!StaticData.MushroomUnlocked && StaticData.Monsters[pair.Key].Type == EnemyType.Door) {
                        continue;
                    }
                    // The cumulative values end at currentWeight, the top of val's range, so each
                    // kept monster is picked in proportion to its share.
                    cumulativeWeight += pair.Value;
                    if (val <= cumulativeWeight) {
                        nextKey = pair.Key;
                        break;
                    }
                }
                EnemyIds.Add(nextKey);
                EnemyQueue.Enqueue(StaticData.Monsters[nextKey]);
            }

            // Needs at least one queued enemy, as Dequeue on an empty Queue throws; with a single
            // enemy EnemyDefeated finds the queue empty and calls OnAllEnemiesDead at once.
            NextEnemy = EnemyQueue.Dequeue();
            EnemyDefeated();
        }
    }


    public void EnemyDefeated() {
        if (EnemyQueue.Count <= 0) {
            OnAllEnemiesDead();
            return;
        }

        if (NextEnemy != null) {
            CurrentEnemy = NextEnemy;
        }
        NextEnemy = EnemyQueue.Dequeue();
    }
}
