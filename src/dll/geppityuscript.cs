/*
 * Handles magazine loading and unloading for a weapon. Unloading spawns a magazine prefab holding
 * the weapon's rounds and empties the weapon. Loading a magazine swaps round counts between it and
 * the weapon, first ejecting the current magazine when the incoming one is held or belongs to
 * another weapon. Shot draws rounds from the loaded magazine, and Refresh shows the magazine model
 * only while hasMag is set.
 */
using UnityEngine;

public class geppityuscript : MonoBehaviour
{
    public weaponscript w;
    public GameObject mag;
    public Transform magPos;
    public GameObject magPrefab;

    public void Reload(ammoscript _ammo, bool unload)
    {
        if (unload)
        {
            if (w.hasMag)
            {
                // The spawned magazine takes over the weapon's count, so 7 rounds in the weapon
                // become 7 in the new magazine and 0 in the weapon.
                GameObject g = Instantiate(magPrefab, magPos.position, magPos.rotation);
                g.GetComponent<tosaveitemscript>().FStart();
                g.GetComponent<ammoscript>().SetIntAmmo((int)w.ammo.GetAmmo());
                w.ammo.SetIntAmmo(0);
            }
            w.hasMag = false;
        }
        else
        {
            // Ammo that is not a magazine changes nothing apart from the Refresh call.
            if (_ammo.isMag)
            {
                weaponscript weaponscript = _ammo.GetComponent<weaponscript>();
                if (weaponscript != null)
                {
                    // The magazine comes from another weapon; if that weapon has none loaded, the
                    // reload is abandoned before anything changes.
                    if (!weaponscript.geppityu.w.hasMag)
                    {
                        return;
                    }
                    Reload(null, true);
                    weaponscript.geppityu.w.hasMag = false;
                    weaponscript.geppityu.Refresh();
                }
                else
                {
                    pickupable pickupable = _ammo.GetComponent<pickupable>();
                    if (pickupable!=null && pickupable.pickedUp)
                    {
                        Reload(null, true);
                    }
                    else
                    {
                        _ammo.transform.position = magPos.position;
                        _ammo.transform.rotation = magPos.rotation;
                    }
                }
                // Swaps counts: a weapon holding 3 and an incoming magazine of 30 end up with 30
                // and 3.
                int ammo = (int)w.ammo.GetAmmo();
                w.ammo.SetIntAmmo(_ammo.GetIntAmmo());
                _ammo.SetIntAmmo(ammo);
                // If this weapon now has no magazine, either because it was ejected above or
                // because none was loaded, and the source is a loose magazine, its rounds now live
                // in the weapon and the object is removed.
                if (!w.hasMag && weaponscript==null)
                {
                    Destroy(_ammo.gameObject);
                }
                w.hasMag = true;
            }
        }
        Refresh();
    }
    public void Refresh()
    {
        mag.SetActive(w.hasMag);
    }
    public bool Shot(int _shotCount, int _s, bool _useAmmo)
    {
        // Succeeds only with a magazine loaded and at least one round; a failed shot changes
        // nothing.
        if (w.hasMag && w.ammo.GetAmmo()>0)
        {
            if (_useAmmo)
            {
                w.ammo.Decrease(1, true);
            }
            Refresh();
            return true;
        }
        return false;
    }
}
