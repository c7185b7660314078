/*
 * Moves fluid when a cap's pour stream lands on another tank's cap. The stream's particle
 * collisions are matched against the caps of every tank under the hit object's root. A match
 * within a tenth of that cap's radius moves the poured amount from the source tank into the target
 * tank. For drink caps on another tank, the receiving player also gets the fluid's effects. Bounce
 * and dampen on the stream are lowered while it fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class tankcapparticledetectionscript : MonoBehaviour
{
    public tankcapscript T;
    tankscript[] Stanks;

    public List<ParticleCollisionEvent> pc = new List<ParticleCollisionEvent>();
    private void OnParticleCollision(GameObject g)
    {
        // Collects every tank under the hit object's root; collision events are re-read from T's
        // particle system for each of them.
        Stanks = g.transform.root.GetComponentsInChildren<tankscript>();
        foreach (tankscript TT in Stanks)
        {
            T.ps.GetCollisionEvents(g, pc);
            foreach (ParticleCollisionEvent col in pc)
            {
                foreach (tankcapscript tc in TT.TC)
                {
                    // Reaching the emitting cap T in a tank's cap list ends handling of the whole
                    // collision call.
                    if (tc == T)
                    {
                        return;
                    }

                    // Matches only when the hit point lies within 0.1 × radius of the cap's
                    // position, e.g. within 0.05 for radius 0.5; the first match transfers once
                    // and ends the call.
                    if ((col.intersection - tc.transform.position).magnitude < tc.radius * 0.1f)
                    {
                        Tankolas(tc, pc.Count);

                        return;
                    }
                }
            }
        }
    }

    public void Tankolas(tankcapscript t, int _pcCount)
    {
        tankscript Tank = t.Tank;
        // Transfers only into a tank below capacity whose cap valve is open; a wider valve pushes
        // the stream's bounce and dampen toward 0, reaching 0 at valve 1.
        if (Tank.F.GetAmount() < Tank.F.maxC && t.valve > 0)
        {
            T.psc.bounce = Mathf.Lerp(t.bounce, 0, t.valve);
            T.psc.dampen = Mathf.Lerp(t.dampen, 0, t.valve);

            // The drink filter admits water only while the player is below max water, and blood
            // only while below max hp; each effect scales with the poured amount times that
            // fluid's share in the source tank.
            if (t.isDrinkCap && t.Tank != T.Tank)
            {
                t.player.drinkFilter.Clear();
                if (t.player.survival.water < t.player.survival.maxWater)
                {
                    t.player.drinkFilter.Add(mainscript.fluidenum.water);
                }
                if (t.player.survival.hp < t.player.survival.maxHp)
                {
                    t.player.drinkFilter.Add(mainscript.fluidenum.blood);
                }

                t.player.survival.Drink(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.water));
                t.player.survival.Heal(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.blood) * t.player.survival.bloodToHpRatio, false);
                t.player.survival.Heal(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.alcohol) * t.player.survival.alcoholHeal, false);
                t.player.survival.ConvWaterToPiss(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.alcohol) * t.player.survival.alcoholConvertToPiss);
                t.player.survival.Damage(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.oil) * t.player.survival.carFluidsDamage, false);
                t.player.survival.Damage(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.gas) * t.player.survival.carFluidsDamage, false);
                t.player.survival.Damage(T.poured * T.Tank.F.GetPercent(mainscript.fluidenum.diesel) * t.player.survival.carFluidsDamage, false);

                Tank.F.pour(T.Tank.F, T.poured, false, t.player.survival.water < t.player.survival.maxWater || t.player.survival.hp < t.player.survival.maxHp, t.player.drinkFilter);
            }
            else
            {
                Tank.F.pour(T.Tank.F, T.poured, false);
            }

            // Keeps T's Update from restoring the default bounce and dampen for five frames.
            T.V = 5;
            Tank.Upd();

            // Marks the target cap as filling, which keeps its Update from switching off its
            // emission and sound for a few frames.
            if (!t.isDrinkCap || t.Tank != T.Tank)
            {
                t.Filling();
            }
        }
        else
        {
            T.psc.bounce = T.bounce;
            T.psc.dampen = T.dampen;
        }
    }
}
