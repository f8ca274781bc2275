/*
 * Describes one battle's data asset: a scene name plus an ordered list of wave groups. Each group
 * holds spawn timings, level ranges, reward times and a weighted monster list. The asset loads
 * through the shared DataBase cache, whose Setting here turns id 7 into the resource path
 * DataBase/Battle/dbBattle007. GetSpawnMonsterData turns the stored weights into running fractions
 * and leaves the stored list unchanged.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[DataBase.Setting("DataBase/Battle/", "dbBattle{0:000}", false, 1)]
public class DataBaseBattle : DataBase
{
    public string sceneName;
    public List<WaveGroup> groups;

    public DataBaseBattle()
    {
        sceneName = string.Empty;
        groups = new List<WaveGroup>();
    }

    [Serializable]
    public class WaveGroup
    {
        public int[] spawnMonsterRandomLevel;
        public int[] spawnBossRandomLevel;
        public int[] spawnPattern;
        public float spawnUnitInterval;
        public int spawnWaveTotal;
        public float spawnWaveInterval;
        public List<SpawnData> spawnMonsters;
        public bool spawnBossEnabled;
        public SpawnData spawnBoss;
        public float timeRewardUnit;
        public float timeRewardBoss;

        public WaveGroup()
        {
            // Default.
            spawnMonsterRandomLevel = new int[] { 1, 1 };
            spawnBossRandomLevel = new int[] { 1, 1 };
            spawnPattern = new int[] { 1, 1, 1, 1, 1, 1 };
            spawnUnitInterval = 1.0f;
            spawnWaveTotal = 1;
            spawnWaveInterval = 1.0f;
            spawnMonsters = new List<SpawnData>();
            spawnBossEnabled = true;
            spawnBoss = new SpawnData();
            timeRewardUnit = 1.0f;
            timeRewardBoss = 1.0f;
        }

        /// <summary>
        /// Returns copies whose spawnRate is each entry's running share of the total weight. For
        /// example, weights 100, 50 and 50 sum to 200 and come out as 0.5, 0.75 and 1.0; the last
        /// value reaches 1 up to float rounding.
        /// </summary>
        public SpawnData[] GetSpawnMonsterData()
        {
            List<SpawnData> sClient = spawnMonsters;

            // Cast to array to easy to manage.
            SpawnData[] sMonsters = new SpawnData[sClient.Count];

            // Calculate ratio.
            float x = 0.0f;

            for (int m = 0; m < sMonsters.Length; ++m)
            {
                // Fresh SpawnData objects are built so that the second loop's overwrite of
                // spawnRate does not change the weights kept in spawnMonsters.
                sMonsters[m] = new SpawnData();
                sMonsters[m].monsterID = sClient[m].monsterID;
                sMonsters[m].spawnRate = sClient[m].spawnRate;
                x += sMonsters[m].spawnRate;
            }

            // Change value back to difference ratio.
            float x2 = 0.0f;
            for (int m = 0; m < sMonsters.Length; ++m)
            {
                // Each weight is divided by the total before it is added, so the result depends
                // only on the ratios between entries and not on their scale.
                x2 += sMonsters[m].spawnRate / x;
                sMonsters[m].spawnRate = x2;
            }

            return sMonsters;
        }
    }

    [Serializable]
    public class SpawnData
    {
        public int monsterID;
        public float spawnRate;

        public SpawnData()
        {
            monsterID = -1;
            // The default weight only matters relative to the other entries' weights, since
            // GetSpawnMonsterData normalises them by their sum.
            spawnRate = 100.0f;
        }
    }
}
