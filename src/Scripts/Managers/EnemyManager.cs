/*
 * Tracks which enemies are still alive so that the save records the killed ones. OnEnable lists
 * every Enemy in the scene as the full set, and RegisterEnemy and RemoveEnemy maintain the living
 * set. SaveData marks each id true if it is living and false otherwise, and LoadData calls
 * SetEnemyNotExit on enemies saved as false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyManager : MonoBehaviour, ISaveManager
{
    public static EnemyManager instance;
    public List<Enemy> currentEnemies, enemies;
    public List<string> currentEnemyIds, enemyIds;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }
    }

    private void OnEnable()
    {
        enemies = FindObjectsOfType<Enemy>().ToList();
        foreach (Enemy enemy in enemies)
        {
            enemyIds.Add(enemy.enemyId);
        }
    }

    public void RegisterEnemy(Enemy enemy)
    {
        if (!currentEnemies.Contains(enemy))
        {
            currentEnemies.Add(enemy);
            currentEnemyIds.Add(enemy.enemyId);
        }
    }

    public void RemoveEnemy(Enemy enemy)
    {
        if (currentEnemies.Contains(enemy))
        {
            currentEnemies.Remove(enemy);
            currentEnemyIds.Remove(enemy.enemyId);
        }
    }

    public void LoadData(GameData _data)
    {
        List<Enemy> enemiesInScene =
            FindObjectsOfType<Enemy>().ToList();

        foreach (Enemy enemy in enemiesInScene)
        {
            foreach (KeyValuePair<string, bool> pair in _data.enemies)
            {
                // Only ids saved as false are acted on; an id missing from the save leaves its
                // enemy in place.
                if (enemy.enemyId == pair.Key && pair.Value == false)
                {
                    enemy.SetEnemyNotExit();
                }
            }
        }
    }

    public void SaveData(ref GameData _data)
    {
        // 1.添加所有敌人
        List<string> killedEnemyIds =
            enemyIds.Except(currentEnemyIds).ToList();

        foreach (string currentEnemyId in currentEnemyIds)
        {
            // Keys are added or overwritten only for these ids, so entries for other ids already
            // in the save are kept.
            if (!_data.enemies.ContainsKey(currentEnemyId))
            {
                _data.enemies.Add(currentEnemyId, true);
            }
            else
            {
                _data.enemies[currentEnemyId] = true;
            }
        }

        // 2.删除被击杀的敌人
        foreach (string id in killedEnemyIds)
        {
            if (!_data.enemies.ContainsKey(id))
            {
                _data.enemies.Add(id, false);
            }
            else
            {
                _data.enemies[id] = false;
            }
        }
    }
}
