/*
 * Runs first-person melee attacks. While a melee weapon is in hand and time is running, it enables
 * the hand animator with the weapon's controller. On left-click it picks an attack direction from
 * movement input and fires the matching trigger. AttackStart and AttackEnd, called from elsewhere,
 * keep a count of active attack phases, and isAttacking follows that count and the speed. Without
 * a melee weapon, all state resets and the hand returns to its default pose.
 */
using UnityEngine;

public class weaponhandlingscript : MonoBehaviour
{
    public static weaponhandlingscript w;
    public bool alreadyPlayedAttackSound = false;
    public inputscript In;
    public fpscontroller player;
    public Animator anim;
    public Transform RH;
    public Transform defRH;
    private meleeweaponscript.attackType lastAttack;
    public bool isAttacking;
    public bool startedAttack;
    public float speed;
    private int attacking;
    private float AttackStartedTime;
    private void Awake()
    {
        // Only the first instance becomes w; later ones still run but are not reachable through
        // it.
        if (w == null)
        {
            w = this;
        }
    }

    void Start()
    {
        In = inputscript.i;
        
    }
    void Update()
    {
        
        if (Time.timeScale > 0 && player.inHandP != null && player.inHandP.melee != null)
        {
            meleeweaponscript melee = player.inHandP.melee;
            // The controller is reassigned every frame so a weapon switch takes effect at once.
            anim.runtimeAnimatorController = melee.AnimationController;
            anim.SetFloat("Speed", speed);
            anim.enabled = true;
            if (In.lmbDown)
            {
                speed = melee.speed;
                anim.ResetTrigger("Hit");
                // Back plus a side key gives a stab, a side key alone picks that side, back alone
                // an upward swing, and no key a forward swing. Right is checked before left, so
                // pressing both gives right.
                if (In.backward > 0 && (In.right > 0 || In.left > 0))
                {
                    lastAttack = meleeweaponscript.attackType.stab;
                }
                else if (In.right > 0)
                {
                    lastAttack = meleeweaponscript.attackType.right;
                }
                else if (In.left > 0)
                {
                    lastAttack = meleeweaponscript.attackType.left;
                }
                else if (In.backward > 0)
                {
                    lastAttack = meleeweaponscript.attackType.up;
                }
                else
                {
                    lastAttack = meleeweaponscript.attackType.front;
                }
                melee.currentAttackType = lastAttack;
                StartAttack(lastAttack);
            }
            if (In.lmbUp)
            {
                // Release restores speed and starts the sound timer. AttackStart sets speed to 0
                // while the button is held, which keeps isAttacking false until release.
                speed = melee.speed;
                AttackStartedTime = Time.time;
            }

            if (isAttacking)
            {
                // The swing sound plays once per attack, 0.1 s after release scaled by weapon
                // speed; e.g. speed 2 waits 0.05 s.
                if (!alreadyPlayedAttackSound && Time.time - AttackStartedTime > 0.1f / melee.speed)
                {
                    alreadyPlayedAttackSound = true;
                    mainscript.PlayClipAtPoint(player.inHandP.melee.attackClips[Random.Range(0, player.inHandP.melee.attackClips.Length)], player.inHandP.transform.position, player.inHandP.melee.attackVolume, mainscript.AudioPriorities[2]);
                }
            }
            else if(!startedAttack)
            {
                melee.currentAttackType = meleeweaponscript.attackType.idle;
            }
            // Computed after the checks above, so those checks used last frame's value.
            isAttacking = attacking > 0 && speed > 0;
        }
        else
        {
            speed = 1;
            alreadyPlayedAttackSound = false;
            isAttacking = false;
            startedAttack = false;
            attacking = 0;
            anim.enabled = false;
            // With no melee weapon active, the hand snaps back to defRH.
            RH.position = defRH.position;
            RH.rotation = defRH.rotation;
        }
    }
    public void AttackStart()
    {
        attacking++;
        if (In.lmb)
        {
            // Holding the button when a phase starts freezes speed at 0 until release restores it.
            speed = 0;
        }
        alreadyPlayedAttackSound = false;
    }
    public void AttackEnd()
    {
        attacking--;
        startedAttack = false;
    }
    void StartAttack(meleeweaponscript.attackType tipus)
    {
        switch (tipus)
        {
            case meleeweaponscript.attackType.front:
                anim.SetTrigger("AttackForward");
                break;
            case meleeweaponscript.attackType.left:
                anim.SetTrigger("AttackLeft");
                break;
            case meleeweaponscript.attackType.right:
                anim.SetTrigger("AttackRight");
                break;
            case meleeweaponscript.attackType.up:
                anim.SetTrigger("AttackBack");
                break;
            case meleeweaponscript.attackType.stab:
                anim.SetTrigger("AttackStab");
                break;
        }
        // startedAttack keeps currentAttackType from being reset to idle until AttackEnd clears
        // it.
        startedAttack = true;
    }

}
