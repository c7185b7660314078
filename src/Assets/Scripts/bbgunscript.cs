/*
 * Tracks a spring power charge and the weapon's loaded ammo, lets a shot through only when both
 * allow it, and shows the ammo count through a row of bullet objects.
 */
using UnityEngine;
public class bbgunscript : MonoBehaviour
{
	public weaponscript w;

	public int power;
	public int powerGain;
	public int maxPower;
	public int ammoGain;
	public bool dontUsePower;
	public GameObject[] bullet;
	public bool HasPower()
	{
		if(power>0 || dontUsePower)
        {
			return true;
        }
		return false;
	}
	public void Felhuzva()
	{
		// For example, power 3, powerGain 2 and maxPower 4 give 4.
		power = Mathf.Clamp(power+powerGain, 0, maxPower);
	}
	public void Reload(ammoscript _ammo, bool unload)
	{
		// Unloading moves the weapon's ammo into _ammo, while loading moves _ammo into the weapon.
		if (unload)
		{
			if (_ammo != null && _ammo.CanReload(w.ammo)) {
				_ammo.Reload(w.ammo, ammoGain);
			}
		}
		else if(w.ammo.CanReload(_ammo))
		{
				w.ammo.Reload(_ammo, ammoGain);
		}
		Refresh();
	}
	public void Refresh()
	{
		if(bullet!=null && bullet.Length>0)
		{
			for(int i = 0; i < bullet.Length; i++)
			{
				// Shows the first GetAmmo() bullets and hides the rest; with 2 rounds and 5
				// objects, indices 0 and 1 stay active.
				if(w.ammo.GetAmmo() > i)
				{
					bullet[i].SetActive(true);
				}
				else
				{
					bullet[i].SetActive(false);
				}
			}
		}
	}
	public bool Shot(int _shotCount, int _s, bool _useAmmo)
	{
		if (HasPower())
		{
			if (!dontUsePower)
			{
				// The charge is spent before the ammo check, so a shot with no ammo still uses
				// power and returns false.
				power -= 1;
			}
			if(w.ammo.GetAmmo() > 0f)
			{
				if (_useAmmo)
				{
					w.ammo.Decrease(1f, true);
				}
				Refresh();
				return true;
			}
		}
		Refresh();
		return false;
	}
}
