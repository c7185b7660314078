/*
 * Applies an explosion at this transform: every collider in the blast sphere gets a power value
 * that falls off with distance, and that power is passed to breakables, tanks and explosives and
 * to a player (hearing loss, ear ringing, possible death). The rigidbodies found are collected
 * without duplicates and each gets one explosion impulse afterwards. Explode(pF, distAdd) first
 * rescales force, radius and multiplier in place and then runs the same blast.
 */
using UnityEngine;
using System.Collections.Generic;

public class explosionscript : MonoBehaviour
{
    public float explosionForce;
    public float multiplier;
    public float explosionDist;
    public AudioSource Source;


    private float power;
    private float hearLoss;

    //explode time
    public ParticleSystem particle;

    public void Explode(float pF, float distAdd)
    {
        // The fields are changed in place, so a second call compounds; for example force 10 with
        // pF 2 becomes 20 and the radius becomes 10 plus distAdd.
        explosionForce *= pF;
        explosionDist = (explosionForce * 0.5f) + distAdd;
        multiplier *= pF * 0.1f;
        Explode();
    }

    public void Explode()
    {
        // ReSharper disable once SpecifyACultureInStringConversionExplicitly
        Source.priority = (int)mainscript.AudioPriorities[(int)mainscript.PriorityTypes.Explosion];

        // Mask -1 covers all layers, and trigger colliders are included.
        Collider[] Ihitted = Physics.OverlapSphere(transform.position, explosionDist, -1,
            QueryTriggerInteraction.Collide);
        // Collecting distinct bodies means a rigidbody with several colliders gets only one
        // impulse.
        List<Rigidbody> rigs = new List<Rigidbody>();


        foreach (Collider hitted in Ihitted)
        {
            power = CalcPower((transform.position - hitted.transform.position).magnitude, explosionForce);

            if (hitted.attachedRigidbody != null && !rigs.Contains(hitted.attachedRigidbody))
            {
                rigs.Add(hitted.attachedRigidbody);
            }

            // A breakable parent takes precedence; breakchilds is only looked up on the collider's
            // own object.
            if (hitted.transform.GetComponentInParent<breakablescript>() != null)
            {
                hitted.transform.GetComponentInParent<breakablescript>().TryBreakExplosion(power);
            }
            else
            {
                if (hitted.transform.GetComponent<breakchilds>())
                {
                    hitted.transform.GetComponent<breakchilds>().TryBreakExplosion(power);
                }
            }

            //tanks explode
            tankscript tank = hitted.GetComponentInParent<tankscript>();
            if (tank != null)
            {
                tank.TryExplode(power, true);
            }


            //explosives (plastic tanks)
            explosivescript exp = hitted.GetComponentInParent<explosivescript>();
            if (exp != null)
            {
                exp.TryExplode(power);
            }

            fpscontrollerholder fps = hitted.GetComponent<fpscontrollerholder>();
            if (fps != null)
            {
                hearLoss = power * fps.player.hearLossModifier;
                fps.player.hearing -= hearLoss;

                fps.player.earRingingTarget += hearLoss * UnityEngine.Random.Range(0.5f, 1f);
                // The signed angle around the camera's up axis from view direction to the blast
                // maps -90° to -1 and 90° to 1, clamped beyond that range.
                fps.player.earRingDir = Mathf.Lerp(-1, 1, Mathf.InverseLerp(-90, 90, Vector3.SignedAngle(
                    fps.player.Cam.transform.forward,
                    transform.position - fps.player.Cam.transform.position, fps.player.Cam.transform.up)));


                if (power >= fps.player.minForceToDieFromExplosion)
                {
                    fps.player.Death();
                }
            }
        }

        foreach (Rigidbody rig in rigs)
        {
            power = CalcPower((transform.position - rig.transform.position).magnitude, explosionForce);
            // Cars take five times the power as damage; the impulse below is twice explosionForce
            // for every body, and AddExplosionForce applies its own distance falloff within
            // explosionDist with a 0.3 upward modifier.
            if (rig.GetComponent<carscript>() != null)
            {
                rig.GetComponent<carscript>().DamageStuff(power * 5f);
                power *= 2f;
            }

            rig.AddExplosionForce((explosionForce) + (explosionForce), transform.position, explosionDist, 0.3f,
                ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Half-cosine falloff: at distance 0 it returns sin 90° → full power, at half the radius sin
    /// 0° → half, and at or beyond explosionDist sin -90° → 0.
    /// </summary>
    public float CalcPower(float dist, float startPower)
    {
        return (((Mathf.Sin(Mathf.Lerp(90, -90, Mathf.InverseLerp(0, explosionDist, dist)) * Mathf.Deg2Rad)) + 1f) /
                2f) * startPower;
    }
}
