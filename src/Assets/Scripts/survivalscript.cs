/*
 * Tracks the player's hp, food, water and shit, with urine held in the player's piss tank and hp
 * mirrored into a blood tank. Each frame Update drains food and water by temperature and sleep in
 * survival mode 2, turns lost food into shit and lost water into piss, deals damage while either
 * is empty, heals at a rate set by food, water and how full bowel and bladder are, and ages
 * wounds. Eat, Drink, Heal and Damage only add to the toEat, toDrink, toShit and toHp queues,
 * which Update applies a fraction at a time; the Instant methods apply at once. DamageInstant
 * reads hp back from the blood tank first, so blood drained from that tank counts as lost hp.
 */
using System.Collections.Generic;
using UnityEngine;

public class survivalscript : MonoBehaviour {
    public fpscontroller player;
    public tankscript blood;

    [Header("Vitals")]
    public float hp;
    public float food;
    public float water;
    public float shit;
    public float maxHp;
    public float maxFood;
    public float maxWater;
    public float maxShit;
    public float waterToPissRatio;
    public float foodToShitRatio;
    public float bloodToHpRatio;

    public float alcoholHeal;
    public float alcoholConvertToPiss;

    public float carFluidsDamage;
    public float maxHealingSpeed;
    public float healingToiletFullModfiier;

    public float waterDamage;
    public float foodDamage;

    [Header("Loss modifiers")]
    public float defTemp;
    public float coldTemp;
    public float hotTemp;
    public float foodLoss;
    public float coldFoodLossModifier;
    public float hotFoodLossModifier;
    public float waterLoss;
    public float coldWaterLossModifier;
    public float hotWaterLossModifier;
    public float runFoodLossModifier;
    public float runWaterLossModifier;
    public float currentFoodLoss;
    public float currentWaterLoss;
    public float currentHeal;
    public float currentDamage;
    public float sleepModifier;
    float sleep;

    public float delaySpeed;
    public float temp;

    public bool running;
    public bool foodEmpty;
    public bool waterEmpty;

    float dt;

    void Start() {
        Restart();
    }

    public void Restart() {
        // Wound objects are destroyed before vitals are reset, so none carry over.
        while(wounds.Count > 0) {
            Destroy(wounds[0].T.gameObject);
            wounds.RemoveAt(0);
        }

        hp = maxHp;
        // Starting levels are 60 percent water, 75 percent food and 50 percent shit.
        water = maxWater * 0.6f;
        food = maxFood * 0.75f;
        shit = maxShit * 0.5f;
        toEat = toDrink = toShit = toHp = 0f;
        // The reset hp is written into the blood tank so both agree.
        UpdBlood();
    }

    bool waterHurt;
    bool foodHurt;
    bool hpHurt;

    void Update() {
        if (Time.timeScale == 0) {
            return;
        }

        // dt is capped at one second so a long frame cannot drain or heal a large amount at once.
        dt = Mathf.Min(Time.deltaTime, 1f);

        temp = mainscript.s.GetTemp();
        sleep = mainscript.s.sleepModifier;
        if (mainscript.s.sleeping) {
            // Sleeping scales the global sleep factor further, which speeds or slows loss, damage
            // and healing alike.
            sleep *= sleepModifier;
        }

        if (gamemodesettingsscript.s.S.survival == 2) {
            // Each temperature term is 1 at defTemp and reaches its modifier at its limit; halfway
            // to coldTemp with a cold modifier of 2 the factor is 1.5, while the hot term stays 1
            // if hotTemp lies on the other side of defTemp.
            currentFoodLoss = foodLoss * sleep * Mathf.Lerp(1f, coldFoodLossModifier, Mathf.InverseLerp(defTemp, coldTemp, temp)) * Mathf.Lerp(1f, hotFoodLossModifier, Mathf.InverseLerp(defTemp, hotTemp, temp));
            currentWaterLoss = waterLoss * sleep * Mathf.Lerp(1f, coldWaterLossModifier, Mathf.InverseLerp(defTemp, coldTemp, temp)) * Mathf.Lerp(1f, hotWaterLossModifier, Mathf.InverseLerp(defTemp, hotTemp, temp));

            food = Mathf.Clamp(food - currentFoodLoss * dt, 0f, maxFood);
            // Shit can rise above maxShit here and is clamped further down.
            shit += currentFoodLoss * foodToShitRatio * dt;
            // Lost water goes through ConvWaterToPiss, which lowers water and fills the piss tank.
            ConvWaterToPiss(currentWaterLoss * dt);

            // The flag makes the stats show once when food runs out; it clears when food is above
            // zero again.
            if (!foodHurt && food <= 0f) {
                foodHurt = true;
                player.statsShowTime = Time.time;
            }
            if (!waterHurt && water <= 0f) {
                waterHurt = true;
                player.statsShowTime = Time.time;
            }
        } else {
            // Outside survival mode 2 food and water are held full.
            food = maxFood;
            water = maxWater;
        }

        if (hpHurt) {
            // hp crossing 25 percent of max works with a flag, so the stats show once per drop
            // below that level and not every frame.
            if (hp > (maxHp * 0.25f)) {
                hpHurt = false;
            }
        } else {
            if (hp < (maxHp * 0.25f)) {
                hpHurt = true;
                player.statsShowTime = Time.time;
            }
        }

        currentDamage = 0;
        if (gamemodesettingsscript.s.S.survival == 2) {
            if (water <= 0f) {
                currentDamage += waterDamage;
            } else {
                waterHurt = false;
            }

            if (food <= 0f) {
                currentDamage += foodDamage;
            } else {
                foodHurt = false;
            }
        }

        // Healing scales with the emptier of food and water, and with bowel and bladder: if either
        // is full the rate falls to maxHealingSpeed times healingToiletFullModfiier. With water at
        // half, food at 80 percent, a full bowel, a speed of 1 and a modifier of 0.2, the rate is
        // 0.5 times 0.2, or 0.1 per second.
        currentHeal = Mathf.Min(Mathf.InverseLerp(0, maxWater, water), Mathf.InverseLerp(0, maxFood, food)) * Mathf.Lerp(maxHealingSpeed * healingToiletFullModfiier, maxHealingSpeed, Mathf.Min(Mathf.InverseLerp(maxShit, 0, shit), Mathf.InverseLerp(player.piss.Tank.F.maxC, 0, player.piss.Tank.F.GetAmount())));
        // Damage is applied before healing, and both are scaled by the sleep factor.
        DamageInstant(currentDamage * dt * sleep, false);
        HealInstant(currentHeal * dt * sleep, false);

        shit = Mathf.Clamp(shit, 0f, maxShit);

        for (int _i = 0; _i < wounds.Count; _i++) {
            wounds[_i].hp -= dt;
            // A wound shrinks from its start scale to zero as its remaining time runs down.
            wounds[_i].T.localScale = Vector3.Lerp(wounds[_i].startScale, Vector3.zero, Mathf.InverseLerp(wounds[_i].starthp, 0, wounds[_i].hp));
            if (wounds[_i].TC != null) {
                // The valve is fully open at the start and shuts when a quarter of the time is
                // left; with starthp 100, hp 62.5 gives 0.5.
                wounds[_i].TC.SetValve(Mathf.InverseLerp(wounds[_i].starthp * 0.25f, wounds[_i].starthp, wounds[_i].hp));
            }
            if (wounds[_i].hp <= 0) {
                Destroy(wounds[_i].T.gameObject);
                wounds.RemoveAt(_i);
                // Stepping the index back keeps the next wound from being skipped after a removal.
                _i--;
            }
        }

        // Each queue loses the fraction dt per frame, so it eases toward zero; with delaySpeed 2
        // and a 0.1 second frame, 2 of a queued 10 food is eaten and 8 remain. At a dt of 1 the
        // whole rest is applied.
        dt = Mathf.Min(Time.deltaTime * delaySpeed, 1f);
        ceat = toEat * dt;
        toEat -= ceat;
        cdrink = toDrink * dt;
        toDrink -= cdrink;
        cshit = toShit * dt;
        toShit -= cshit;
        chp = toHp * dt;
        toHp -= chp;
        // hp is passed as zero here because the hp queue is applied just below.
        EatInstant(ceat, cshit, 0, cdrink);
        if (chp > 0f) {
            // Stats are shown only for changes larger than 0.01 in a frame.
            HealInstant(chp, Mathf.Abs(chp) > 0.01f);
        } else if (chp < 0f) {
            DamageInstant(-chp, Mathf.Abs(chp) > 0.01f);
        }
    }

    public float toEat;
    public float toDrink;
    public float toShit;
    public float toHp;

    public void Drink(float _d) {
        toDrink += _d;
    }

    /// <summary>
    /// The hp part is queued through Heal or Damage, so it too is applied gradually.
    /// </summary>
    public void Eat(float _eatValue, float _shitValue, float _hpValue, float _waterValue) {
        toEat += _eatValue;
        toShit += _shitValue;
        if (_hpValue > 0f) {
            Heal(_hpValue);
        } else if (_hpValue < 0f) {
            Damage(-_hpValue);
        }
        Drink(_waterValue);
    }

    float cdrink;
    float ceat;
    float chp;
    float cshit;
    float waterToWater;

    public void EatInstant(float _eatValue, float _shitValue, float _hpValue, float _waterValue) {
        // Food beyond maxFood becomes shit: with maxFood 100, food 90 and 15 eaten, food ends at
        // 100 and 5 is added to the shit value.
        if (_eatValue <= maxFood - food) {
            food += _eatValue;
        } else {
            _shitValue += _eatValue - (maxFood - food);
            food = maxFood;
        }
        shit = Mathf.Clamp(shit + _shitValue, 0f, maxShit);
        // Water beyond capacity goes to the piss tank unmixed: with maxWater 100, water 95 and 10
        // drunk, 5 is kept and 5 goes to the tank.
        waterToWater = Mathf.Min(maxWater - water, _waterValue);
        water = Mathf.Clamp(water + waterToWater, 0f, maxWater);
        player.piss.Tank.F.ChangeWithoutMix(_waterValue - waterToWater);
        if (_hpValue > 0f) {
            HealInstant(_hpValue);
        } else if (_hpValue < 0f) {
            DamageInstant(-_hpValue);
        }
    }

    public List<wound> wounds = new List<wound>();
    /// <summary>
    /// A visible wound whose transform shrinks and whose optional tank cap valve closes as it
    /// heals.
    /// </summary>
    public class wound {
        public Transform T;
        public tankcapscript TC;
        public Vector3 startScale;

        public float hp;
        public float starthp;

        public wound() {
            // Each wound's heal time varies by up to 10 percent either way around woundHealTime.
            starthp = mainscript.s.woundHealTime * Random.Range(0.9f, 1.1f);
            hp = starthp;
        }
    }

    public void UpdHp(bool show = true) {
        // A blood tank holding less than hp means hp was lost, so the stats are shown.
        if (blood.F.GetAmount() < hp && show) {
            player.statsShowTime = Time.time;
        }
        hp = blood.F.GetAmount();
    }

    public void UpdBlood() {
        // The blood tank must hold exactly one fluid entry, which stands for hp.
        if (blood.F.fluids.Count != 1) {
            blood.F.fluids.Clear();
            blood.F.fluids.Add(new mainscript.fluid());
        }
        blood.F.fluids[0].type = mainscript.fluidenum.blood;
        blood.F.fluids[0].amount = hp;
    }

    public void ConvWaterToPiss(float _amount) {
        water = Mathf.Clamp(water - _amount, 0f, maxWater);
        // Water drops by the full amount while the piss tank gains that amount times
        // waterToPissRatio.
        player.piss.Tank.F.ChangeOne(_amount * waterToPissRatio, mainscript.fluidenum.water);
    }

    public void Damage(float _d, bool show = false) {
        // Only queued; Update applies it over the following frames.
        toHp -= _d;
    }

    public void DamageInstant(float _d, bool show = false) {
        if (show) {
            player.statsShowTime = Time.time;
        }
        // hp is first synced from the blood tank so blood lost from it is taken into account.
        UpdHp();
        hp = Mathf.Clamp(hp - _d, 0f, maxHp);
        // Death fires only once, the first time hp reaches zero.
        if (!player.died && hp <= 0f) {
            player.Death();
        }
        if(!player.died)
        UpdBlood();
    }

    public void Heal(float _d, bool show = false) {
        toHp += _d;
    }

    public void HealInstant(float _d, bool show = false) {
        // A dead player cannot be healed.
        if (player.died) {
            return;
        }
        if (show) {
            player.statsShowTime = Time.time;
        }
        hp = Mathf.Clamp(hp + _d, 0f, maxHp);
        UpdBlood();
    }
}
