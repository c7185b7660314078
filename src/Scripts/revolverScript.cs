/*
 * Models a revolver cylinder as a bool per chamber, shown through the Bullets objects. tekeres
 * counts pending rotation steps. Update starts one DoRotate coroutine at a time, and each
 * coroutine consumes one step. Shot fires the chamber whose model is nearest ShootBulletPos.
 * Reload adds or removes one round at a time. Refresh runs after loads and after rotations to keep
 * the models in line with the array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class revolverScript : MonoBehaviour
{
	public weaponscript w;
	public bool[] bullets;
	public Transform ShootBulletPos;
	public bool started;
	public Vector3 cylinderStartRotation;
	public Transform Cylinder;
	public GameObject[] Bullets;
	public Vector3 Axis;
	public float angle;
	public float duration;
	bool isRotating=false;
	float duration2;
	public AudioClip teker;
	public float tekerVolume;
	public int tekeres;
	public int CylinderRotated;
	void Start()
	{
		if(!started)
		{
			// A new gun loads chambers 0 to ammo-1 from the weapon's ammo count.
			bullets=new bool[Bullets.Length];
			for(int i=0;i<w.ammo.GetAmmo();i++)
			{
				bullets[i]=true;
			}
		}
		Refresh();
	}
	public void LoadedFromSave()
	{
		started=true;
	}
	public void Reload(ammoscript _ammo,bool unload)
	{
		if(unload)
		{
			if(_ammo!=null)
			{//reload from the thing
				if(_ammo.CanReload(w.ammo))
				{
					if(_ammo.w!=null)
					{
						_ammo.w.Reload(w.ammo,false);
					}
					else
					{
						_ammo.Reload(w.ammo,1);
					}
					// Unloading clears the highest-index loaded chamber, while loading below fills
					// the lowest empty one.
					for(int i=bullets.Length-1;i>=0;i--)
					{
						if(bullets[i])
						{
							bullets[i]=false;
							break;
						}
					}
				}
			}
			else
			{//unload to the gun
				for(int i=bullets.Length-1;i>=0;i--)
				{
					if(bullets[i])
					{
						bullets[i]=false;
						break;
					}
				}
			}
		}
		else
		{
			if(w.ammo.CanReload(_ammo))
			{
				w.ammo.Reload(_ammo,1);
				for(int i=0;i<bullets.Length;i++)
				{
					if(!bullets[i])
					{
						bullets[i]=true;
						break;
					}
				}
			}
		}
		Refresh();
	}
	public void Refresh()
	{
		for(int i=0;i<Bullets.Length;i++)
		{
			Bullets[i].SetActive(bullets[i]);
		}
	}
	public bool Shot(int _shotCount,int _s,bool _useAmmo)
	{
		if(w.CanShoot())
		{
			// Every attempt that passes CanShoot queues one cylinder step, whether the chamber
			// fires or not.
			tekeres++;
			int s=GetSelectedBullet();
			if(bullets[s]&&w.ammo.GetAmmo()>0f)
			{
				if(_useAmmo)
				{
					bullets[s]=false;
					w.ammo.Decrease(1,true);
				}
				return true;
			}
			else
			{
				// An empty chamber, or a weapon with no ammo left, clears the chamber and reports
				// a misfire.
				bullets[s]=false;
				return false;
			}
		}
		return false;
	}
	void Update()
	{
		if(!isRotating)
		{
		// Only one step animates at a time. Positive counts turn one way and negative counts the
		// other, and the counter moves one step toward zero each time.
		if(tekeres>0)
		{
			tekeres--;
			CylinderRotated++;
			StartCoroutine(DoRotate());
		}
		else if(tekeres<0)
		{
			tekeres++;
			CylinderRotated--;
			StartCoroutine(DoRotate(false));
		}
		}
	}
	IEnumerator DoRotate(bool left=true)
	{
		mainscript.PlayClipAtPoint(teker,Cylinder.position,tekerVolume,true,mainscript.AudioPriorities[4]);

	    isRotating=true;
	    float startedTime = Time.time;
	    Quaternion start=Cylinder.localRotation;
	    Quaternion end=Cylinder.localRotation*Quaternion.Euler(left?Axis*angle:-Axis*angle);
	    duration2=duration;
	    while(Time.time-startedTime<duration2)
	    {
	        // Steps speed up while more are pending: |tekeres| is clamped to 1–5, so a duration of
	        // 0.3 with 3 pending steps animates each step in 0.1.
	        duration2=duration/Mathf.Clamp(Mathf.Abs(tekeres),1,5);
	        Cylinder.localRotation=Quaternion.Lerp(start,end,Mathf.InverseLerp(startedTime,startedTime+duration2,Time.time));
	        yield return null;
	    }
	    // The rotation snaps to the exact end, so the Lerp's last frame leaves no drift.
	    Cylinder.localRotation=end;
	    isRotating=false;

		Refresh();
	}
	public void RotateTo(int i)
	{
		CylinderRotated=i;
	    // Sets the rotation straight from the start rotation plus i steps, without animating.
	    Cylinder.localRotation=Quaternion.Euler(cylinderStartRotation)*Quaternion.Euler(CylinderRotated*Axis*angle);
	}
	public void RWheel(float r)
	{
		
		// A negative wheel value queues a step in one direction and a positive value in the other;
		// zero does nothing.
		if(r<0)
		{
			tekeres++;
			if(syncScript.IsConnected())w.SWeapon();
		}
		else if(r>0)
		{
			tekeres--;
			if(syncScript.IsConnected())w.SWeapon();
		}
	}
	public int GetSelectedBullet()
	{
		float d=float.MaxValue;
		int i2=0;

		// On equal distances the lower index wins, and 0 is returned when there are no chambers.
		for(int i=0;i<Bullets.Length;i++)
		{
			float d2=(ShootBulletPos.transform.position-Bullets[i].transform.position).sqrMagnitude;

			if(d2<d)
			{
				d=d2;
				i2=i;
			}
		}
		return i2;
	}

}
