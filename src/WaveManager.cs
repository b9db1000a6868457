using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the waves of the level that LoadJson loaded, one after another. Each wave spawns its
/// enemies, and ends when they are all gone or its time is up. numberWave counts the waves that
/// have ended, so it is also the index of the wave that is running.
/// </summary>
public class WaveManager : MonoBehaviour
{
    public static WaveManager instance;

    public int numberWave;

    private readonly List<GameObject> enemiesInWave = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Starts on the frame after MapControll turns this object on, when the level data is loaded.
    /// The waits count scaled time, so no wave runs out while the game is paused.
    /// </summary>
    private IEnumerator Start()
    {
        numberWave = 0;
        List<WaveInfo> waves = LoadJson.instance.levelData.waves;
        while (numberWave < waves.Count)
        {
            WaveInfo wave = waves[numberWave];
            SpawnWave(wave);
            float end = Time.time + wave.time;
            yield return new WaitUntil(() => Time.time >= end || enemiesInWave.TrueForAll(e => e == null || !e.activeSelf));
            numberWave++;
        }
        Debug.Log("All " + waves.Count + " waves done");
    }

    /// <summary>
    /// One object an enemy, named after its type and placed under this manager. An enemy that is
    /// shot down is switched off or destroyed.
    /// </summary>
    private void SpawnWave(WaveInfo wave)
    {
        enemiesInWave.Clear();
        foreach (int id in wave.enemies)
        {
            GameObject enemy = new GameObject(LoadJson.instance.enemies.Find(e => e.id == id).name);
            enemy.transform.SetParent(transform);
            enemiesInWave.Add(enemy);
        }
        Debug.Log("Wave " + (numberWave + 1) + " of " + LoadJson.instance.levelData.waves.Count + ": " + enemiesInWave.Count + " enemies");
    }
}
