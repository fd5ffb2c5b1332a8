using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using Object = UnityEngine.Object;

public class WaveSpawner : MonoBehaviour
{
	public List<SerializableSpawnLocationTransformTuple> spawnLocations;
	public List<Wave> waves;
	public int currentAliveEnemies;
	public Transform enemyTarget;
	
	private bool finishedSpawningWave;
	private string currentWaveId;

	void Start()
	{
		finishedSpawningWave = false;
	}

	public void SpawnWave(string waveId)
	{
		finishedSpawningWave = false;
		
		// A missing id leaves finishedSpawningWave false, so no wave-finished event ever fires.
		var waveToSpawn = waves.Find(x => x.id.Equals(waveId));
		if (waveToSpawn != null)
		{
			// Reset before the coroutines start; each one adds its own count when it begins.
			currentAliveEnemies = 0;
			foreach (var spawnLocationEnemyTuple in waveToSpawn.enemies)
			{
				foreach (var enemySpawn in spawnLocationEnemyTuple.Value)
				{
					StartCoroutine(SpawnEnemyType(spawnLocationEnemyTuple.Key,
						enemySpawn.enemy, enemyTarget.position, enemySpawn.count, 
						enemySpawn.spawnInterval, enemySpawn.initialSpawnDelay));
				}
			}
			
			// Set as soon as the coroutines are started, not when the enemies have spawned; Update
			// relies on the count added at the first step of each coroutine.
			finishedSpawningWave = true;
			// If a wave lists no enemies, Update ends it on the next frame.
			currentWaveId = waveId;
		}
	}

	IEnumerator SpawnEnemyType(EnemySpawnLocations spawnLocation, Enemy enemy, Vector3 enemyTarget, int enemyCount, float spawnInterval, float initialDelay)
	{
		Transform enemyParent = transform;

		var spawnLocationIndex = 0;
		// The first entry with a matching key wins. The index reaching Count means no match was
		// found.
		foreach (var tuple in spawnLocations)
		{
			if (tuple.Key == spawnLocation)
			{
				enemyParent = tuple.Value;
				break;
			}
			spawnLocationIndex++;
		}

		if (spawnLocationIndex >= spawnLocations.Count)
		{
			Debug.LogError("Could not find transform for given enemy spawn location.");
			yield break;
		}

		// The whole batch is counted before the delay, so the wave cannot be judged cleared while
		// enemies are still waiting to spawn.
		currentAliveEnemies += enemyCount;
		
		yield return new WaitForSeconds(initialDelay);
		
		for (int i = 0; i < enemyCount; i++)
		{
			GameObject enemyInstance = Instantiate(enemy.prefab, enemyParent);
			EnemyController enemyController = enemyInstance.GetComponent<EnemyController>();
			
			// HP is read at each spawn, so buying an upgrade mid-wave changes the HP of later
			// enemies. With no matching entry, Find returns null and .Value throws.
			var hp = enemy.hitsToDie.Find(x => x.Key == GameManager.Instance.houseController.currentUpgrade).Value;
			
			// Western spawns walk right and eastern spawns walk left; any other location leaves
			// the enemy uninitialised.
			if (spawnLocation == EnemySpawnLocations.SouthWest || spawnLocation == EnemySpawnLocations.West ||
			    spawnLocation == EnemySpawnLocations.NorthWest || spawnLocation == EnemySpawnLocations.NorthNorthWest)
			{
				enemyController.Init(enemyTarget, enemy.secondsToReachTarget, hp, enemy.damage, enemy.reward, EnemyDirection.RIGHT);
			}
			else if (spawnLocation == EnemySpawnLocations.SouthEast || spawnLocation == EnemySpawnLocations.East ||
			         spawnLocation == EnemySpawnLocations.NorthEast || spawnLocation == EnemySpawnLocations.NorthNorthEast)
			{
				enemyController.Init(enemyTarget, enemy.secondsToReachTarget, hp, enemy.damage, enemy.reward, EnemyDirection.LEFT);
			}
			
			yield return new WaitForSeconds(spawnInterval);
		}
	}
	
	void Update()
	{
		// The wave ends once everything has spawned and died; the flag is cleared so the event
		// fires only once.
		if (finishedSpawningWave && currentAliveEnemies == 0)
		{
			GameManager.Instance.PlayerFinishedWave(currentWaveId);
			finishedSpawningWave = false;
		}
	}
}
