/*
 * Spawns buried items around a center point, with an overall chance per call. Init runs once and
 * turns each entry's chance into a running total, so one random draw against the total picks an
 * entry by weight. Spawn then places a random number of items at random points in a ring around
 * center and buries each through its save component.
 */
using System;
using UnityEngine;

public class undergroundSpawnScript : MonoBehaviour
{
	private void Init()
	{
		if (this.init)
		{
			return;
		}
		this.show = false;
		this.init = true;
		this.maxChance = 0f;
		// Afterwards the array holds running totals; e.g. 2, 1, 3 become 2, 3, 6 with maxChance 6.
		// The init flag keeps this from being applied twice.
		for (int i = 0; i < this.spawn.Length; i++)
		{
			this.maxChance += this.spawn[i].chance;
			this.spawn[i].chance = this.maxChance;
		}
	}

	public void Spawn()
	{
		this.Init();
		this.r = global::UnityEngine.Random.Range(0f, 1f);
		// A chance of 0 never spawns, 1 or more always does.
		if (this.r >= this.chance)
		{
			return;
		}
		// maxCount + 1 because the int Range excludes its upper bound, making maxCount reachable.
		this.currentCount = global::UnityEngine.Random.Range(this.minCount, this.maxCount + 1);
		for (int i = 0; i < this.currentCount; i++)
		{
			this.currentPoint = this.RandomPoint();
			this.spawnObj = null;
			this.r = global::UnityEngine.Random.Range(0f, this.maxChance);
			for (int j = 0; j < this.spawn.Length; j++)
			{
				// The first entry whose running total exceeds r wins; with totals 2, 3, 6, a draw
				// of 4.2 picks the third.
				if (this.r < this.spawn[j].chance)
				{
					this.ri = newRandomStuffSpawnScript.SelectItem(this.spawn[j].category, this.spawn[j].itemNameInsteadOfCategory);
					this.spawnObj = itemdatabase.s.Item(this.ri);
					break;
				}
			}
			if (this.spawnObj != null)
			{
				// Random orientation from a unit vector scaled by 360 used as Euler angles.
				this.go = global::UnityEngine.Object.Instantiate<GameObject>(this.spawnObj, this.currentPoint, Quaternion.Euler(global::UnityEngine.Random.onUnitSphere * 360f));
				this.to = this.go.GetComponent<tosaveitemscript>();
				if (this.to != null)
				{
					this.to.FStart();
					this.to.RandomSpawned();
					this.to.Bury();
				}
			}
		}
	}

	public Vector3 RandomPoint()
	{
		this.currentAngle = global::UnityEngine.Random.Range(0f, 360f);
		this.currentRadius = global::UnityEngine.Random.Range(this.minRadius, this.maxRadius);
		// Random angle around the vertical axis, radius between minRadius and maxRadius, plus a
		// random vertical offset.
		return this.center.position + Vector3.up * global::UnityEngine.Random.Range(this.minOffsetty, this.maxOffsetty) + Quaternion.Euler(0f, this.currentAngle, 0f) * Vector3.forward * this.currentRadius;
	}

	/// <summary>
	/// Draws five sample spawn points in the editor; Init clears show.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		if (this.show)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(this.RandomPoint(), 0.5f);
			Gizmos.DrawSphere(this.RandomPoint(), 0.5f);
			Gizmos.DrawSphere(this.RandomPoint(), 0.5f);
			Gizmos.DrawSphere(this.RandomPoint(), 0.5f);
			Gizmos.DrawSphere(this.RandomPoint(), 0.5f);
		}
	}

	public bool show;

	public Transform center;

	public float minOffsetty;

	public float maxOffsetty;

	public float minRadius;

	public float maxRadius;

	public float chance;

	public int minCount;

	public int maxCount;

	public spawnInBoxScript.boxspawnclass[] spawn;

	private GameObject spawnObj;

	private GameObject go;

	private tosaveitemscript to;

	private float maxChance;

	private int currentCount;

	private float currentRadius;

	private float currentAngle;

	private float r;

	private int ri;

	private Vector3 currentPoint;

	private bool init;
}
