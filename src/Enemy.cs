/*
 * An editor-created asset with one enemy type's stats, its prefab and the hits it needs per arm
 * upgrade, read each time an enemy of this type spawns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy.asset", menuName = "ScriptableObjects/Enemy", order = 0)]
public class Enemy : ScriptableObject
{
    public string id;
    public float secondsToReachTarget;
    public List<SerializableArmUpgradeIntTuple> hitsToDie;
    public int damage;
    public int reward;
    public GameObject prefab;
}
