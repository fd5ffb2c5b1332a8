/*
 * Defines a generic serializable key/value pair and concrete subclasses of it. Enemy, wave,
 * spawner and upgrade data store these as editable lists and look entries up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Generic
[Serializable]
public class SerializableTuple<T1, T2>
{
	public T1 Key;
	public T2 Value;
}
#endregion

#region Specific

#nullable enable
[Serializable]
public class SerializableEnemyIntTuple : SerializableTuple<Enemy?, int>
{
}

[Serializable]
public class SerializableSpawnLocationEnemiesTuple : SerializableTuple<EnemySpawnLocations, List<SerializableEnemyIntTuple>>
{
}

/// <summary>
/// One batch: count copies of enemy, the first after initialSpawnDelay seconds and each next one
/// spawnInterval seconds later.
/// </summary>
[Serializable]
public class SerializableEnemySpawn
{
	public Enemy enemy;
	public int count;
	public float spawnInterval;
	public float initialSpawnDelay;
}

[Serializable]
public class SerializableSpawnLocationEnemyTuple : SerializableTuple<EnemySpawnLocations, List<SerializableEnemySpawn>>
{
}

[Serializable]
public class SerializableSpawnLocationTransformTuple : SerializableTuple<EnemySpawnLocations, Transform>
{
}

/// <summary>
/// Maps an arm upgrade to the hits an enemy needs; the entry matching the current upgrade is read
/// at spawn.
/// </summary>
[Serializable]
public class SerializableArmUpgradeIntTuple : SerializableTuple<ArmUpgrade, int>
{
}
#nullable disable

#endregion
