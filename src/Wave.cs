/*
 * An asset naming a wave by id and listing, per spawn location, the enemy batches WaveSpawner
 * starts.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Wave", menuName = "ScriptableObjects/Wave", order = 1)]
public class Wave : ScriptableObject
{
    public string id;
    
    [field: SerializeField]
    public List<SerializableSpawnLocationEnemyTuple> enemies;
}
