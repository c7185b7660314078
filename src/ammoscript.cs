/*
 * Holds an integer or a float ammo count, chosen by floatOrInt, and moves ammo between holders of
 * the same type. Each local change is sent by tosave id when networked, while values received from
 * the network are clamped and applied without being sent again.
 */
using UnityEngine;

public class ammoscript : MonoBehaviour
{
	/// <summary>
	/// Moves ammo from _ammo into this holder, clamped first by free room and then by what the
	/// source holds: with max 30, 25 held, value 10 and a source of 3, value becomes 5 and then 3.
	/// </summary>
	public void Reload(ammoscript _ammo, float value)
	{
		if (_ammo.tipus == this.tipus && _ammo.GetAmmo() > 0f)
		{
			if (this.floatOrInt)
			{
				if (this.fammo < this.max)
				{
					value = Mathf.Clamp(value, 0f, this.max - this.fammo);
					value = Mathf.Clamp(value, 0f, _ammo.GetAmmo());
					this.fammo += value;
					_ammo.Decrease(value, true);
				}
			}
			else if ((float)this.ammo < this.max)
			{
				value = Mathf.Clamp(value, 0f, this.max - (float)this.ammo);
				value = Mathf.Clamp(value, 0f, _ammo.GetAmmo());
				this.ammo += (int)value;
				_ammo.Decrease(value, true);
			}
			this.SendAmmoMulti();
		}
	}

	/// <summary>
	/// Returns the amount actually available, up to value; with decrease false it only measures and
	/// subtracts nothing.
	/// </summary>
	public float Decrease(float value, bool decrease = true)
	{
		if (this.floatOrInt)
		{
			value = Mathf.Clamp(value, 0f, Mathf.Max(0f, this.fammo));
			if (decrease)
			{
				this.fammo -= value;
			}
		}
		else
		{
			value = Mathf.Clamp(value, 0f, Mathf.Max(0f, (float)this.ammo));
			if (decrease)
			{
				this.ammo -= (int)value;
			}
		}
		this.SendAmmoMulti();
		return value;
	}

	public float GetAmmo()
	{
		if (this.floatOrInt)
		{
			return this.fammo;
		}
		return (float)this.ammo;
	}

	public int GetIntAmmo()
	{
		return this.ammo;
	}

	public float GetFloatAmmo()
	{
		return this.fammo;
	}

	public void SetIntAmmo(int _ammo)
	{
		this.ammo = _ammo;
		this.SendAmmoMulti();
	}

	public void SetFloatAmmo(float _fammo)
	{
		this.fammo = _fammo;
		this.SendAmmoMulti();
	}

	public bool CanReload(ammoscript _ammo)
	{
		// Magazines pass even when this holder is full or they are empty; a holder can't reload
		// from itself, and a source tied to a weapon needs that weapon to have a magazine.
		return _ammo != null && this.tipus == _ammo.tipus && ((this.GetAmmo() < this.max && _ammo.GetAmmo() > 0f) || _ammo.isMag) && _ammo != this && (_ammo.w == null || (_ammo.w != null && _ammo.w.HasMag()));
	}

	public void SendAmmoMulti()
	{
		if (!syncScript.IsConnected())
		{
			return;
		}
		if (this.tosave != null)
		{
			syncScript.s.SendAmmo(this.tosave.idInSave, this.ammo, this.fammo);
		}
	}

	public void UpdAmmoFromMulti(int _iammo, float _fammo)
	{
		// No SendAmmoMulti call here, so received values aren't echoed back.
		this.ammo = Mathf.Clamp(_iammo, 0, (int)this.max);
		this.fammo = Mathf.Clamp(_fammo, 0f, this.max);
	}

	public weaponscript w;

	public bool hideLookAtCount;

	public bool hideLookAtCountInInventory;

	public bool noPerShow;

	public bool canPour;

	public bool isMag;

	public float pourTime;

	[SerializeField]
	private int ammo;

	public bool floatOrInt;

	[SerializeField]
	private float fammo;

	public float max;

	public float ammoRmax;

	public float ammoRmin;

	public mainscript.ammoType tipus;

	public tosaveitemscript tosave;
}
