/*
 * Picks one item for a container by weighted random chance and spawns it, either at once or when
 * the box is first opened. FStart rolls once and resolves the chosen entry to a prefab. Spawn
 * instantiates it, possibly as several copies, and Opened guards against repeat spawns. An
 * attached mount is frozen and disabled after spawning.
 */
using System;
using UnityEngine;

public class spawnInBoxScript : MonoBehaviour
{
	public void FStart()
	{
		if (this.disableSpawn)
		{
			return;
		}
		this.maxChance = 0f;
		// Weights become a running total in place. Example: chances 2, 3 and 5 become 2, 5 and 10,
		// and a roll of 4 picks the second entry.
		for (int i = 0; i < this.spawn.Length; i++)
		{
			this.maxChance += this.spawn[i].chance;
			this.spawn[i].chance = this.maxChance;
		}
		this.r = UnityEngine.Random.Range(0f, this.maxChance);
		for (int j = 0; j < this.spawn.Length; j++)
		{
			if (this.r < this.spawn[j].chance)
			{
				this.ri = newRandomStuffSpawnScript.SelectItem(this.spawn[j].category, this.spawn[j].itemNameInsteadOfCategory);
				this.spawnObj = itemdatabase.s.Item(this.ri);
				break;
			}
		}
		if (this.spawnBeforeOpen)
		{
			this.Spawn();
		}
	}

	public void Spawn()
	{
		if (this.disableSpawn || this.spawned || this.spawnObj == null)
		{
			return;
		}
		if (this.spawnPos == null)
		{
			this.spawnPos = base.transform;
		}
		this.spawnedcount = 0;
		this.currentCount = 1;
		for (;;)
		{
			this.pos = this.spawnPos.position;
			if (this.spawnedcount > 0)
			{
				// Copies after the first are scattered on a sphere around the spawn point, scaled
				// by 0.15 of its x scale.
				this.pos += UnityEngine.Random.onUnitSphere * this.spawnPos.localScale.x * 0.15f;
			}
			this.go = UnityEngine.Object.Instantiate<GameObject>(this.spawnObj, this.pos, this.spawnPos.rotation);
			massScript mass = this.go.GetComponent<massScript>();
			// The first instance decides how many copies to make: from 1 to maxCountIfSpawnedInBox
			// inclusive, because the integer Range excludes its upper bound.
			if (mass != null && this.spawnedcount == 0 && mass.maxCountIfSpawnedInBox > 0)
			{
				this.currentCount = UnityEngine.Random.Range(1, mass.maxCountIfSpawnedInBox + 1);
			}
			tosaveitemscript tosave = this.go.GetComponent<tosaveitemscript>();
			pickupable pickup = this.go.GetComponent<pickupable>();
			if (pickup != null)
			{
				pickup.cantPickupWhileMount = true;
			}
			if (tosave != null)
			{
				// Each copy is set up for saving and marked as randomly spawned.
				tosave.FStart();
				tosave.RandomSpawned();
			}
			this.pos = UnityEngine.Random.onUnitSphere;
			this.spawnedcount++;
			if (this.spawnedcount >= this.currentCount)
			{
				break;
			}
		}
		if (this.mount != null)
		{
			this.mount.FStart();
			this.mount.QuickFreeze(true);
			this.mount.enabled = false;
		}
		// spawned blocks later Spawn calls, so opening a box that already spawned before opening
		// adds nothing.
		this.spawned = true;
	}

	public void Opened()
	{
		if (this.opened)
		{
			return;
		}
		this.Spawn();
		this.opened = true;
	}

	public bool disableSpawn;

	public spawnInBoxScript.boxspawnclass[] spawn;

	public mountStuff mount;

	public Transform spawnPos;

	public bool spawnBeforeOpen;

	private float r;

	private int ri;

	public bool spawned;

	public bool opened;

	private float maxChance;

	private GameObject go;

	public GameObject spawnObj;

	private Vector3 pos;

	private int spawnedcount;

	private int currentCount;

	[Serializable]
	public class boxspawnclass
	{
		public bool itemNameInsteadOfCategory;

		public string category;

		public float chance;
	}
}
