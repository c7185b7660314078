/*
 * A one-shot explosive: when TryExplode receives more than forceNeeded, it spawns the explosion
 * prefab chosen by explosionType, scales it by the force, tints its particles with the current
 * color and destroys itself.
 */
using UnityEngine;

public class explosivescript : MonoBehaviour
{
    //explode
    public colorscript ccolor;
    public Color color;
    public float forceNeeded;
    public bool fixExplodeForce;
    public float explodeForce;
    public int explosionType;

    public float minAmmo;
    public ammoscript ammo;

    private GameObject g;
    private explosionscript explosion;
    private ParticleSystem.MainModule main;
    private bool exploded;

    public void Explode(float f)
    {
        // The blast spawned below reaches this object's own collider and calls TryExplode again
        // before Destroy takes effect, so this flag stops a second explosion.
        if (exploded)
        {
            return;
        }

        exploded = true;
        if (ccolor != null)
        {
            // With a colorscript attached, the particle tint follows its current color.
            color = ccolor.color;
        }

        g = Instantiate(mainscript.s.GetExplosionType(explosionType), transform.position, transform.rotation);
        explosion = g.GetComponent<explosionscript>();
        explosion.Explode(f, 0);
        main = explosion.particle.main;
        main.startColor = color;

        Destroy(gameObject);
    }

    public void TryExplode(float force)
    {
        if (force > forceNeeded)
        {
            if (ammo == null)
            {
                Explode(explodeForce);
            }
            else
            {
                if (ammo.GetAmmo() >= minAmmo)
                {
                    // With ammo attached, at least minAmmo is required, and the force grows with
                    // the ammo amount.
                    Explode(ammo.GetAmmo() * explodeForce);
                }
            }
        }
    }
}
