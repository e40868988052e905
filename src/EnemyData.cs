/*
 * Holds one enemy's serializable stats, which the constructor starts at empty text and zero
 * numbers until something fills them.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyData
{
	public string name;

	public string desc;

	public float health;

	public float damage;

	public float range;

	public float attackSpeed;

	public float moveSpeed;

	public EnemyData()
	{
		name = string.Empty;
		desc = string.Empty;
		health = 0f;
		damage = 0f;
		range = 0f;
		attackSpeed = 0f;
		moveSpeed = 0f;
	}
}
