/*
 * Update first makes sure the target object exists and returns early for a dead NPC. Next the game
 * in charge runs Think, and the target is pinned to any tracked player. Act then runs on every
 * game, so the body turns and animates everywhere but moves only where this game is in charge.
 * Think's choice goes through SetState, which derives the sleeping, seeing and chasing flags and
 * sends them. The UpdState overloads rebuild a state from those flags plus a target point or
 * player. The target is a separate root object that this NPC creates and destroys.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

// An NPC's brain. Where this game is the host (or alone) it turns what its sensoryscript senses (stimuli)
// into a state (sleep, idle, wander, look, chase, attack, dead), moves the body toward or away from its
// target and drives newAiAnim; the state goes to the other players through syncScript (SyncState),
// who follow it with UpdState.
public class newAiScript : MonoBehaviour
{
    /// <summary>
    /// Only three flags and a target cross the network. Idle and wander send the same flags and are
    /// told apart by whether a target point comes with them.
    /// </summary>
    public enum aiState { idle, wander, look, chase, attack, flee, sleep, dead }
    /// <summary>
    /// Values index sounds, so that array must follow this order.
    /// </summary>
    public enum soundType { idle, notice, attack, die }

    [Serializable]
    public class soundClass
    {
        public AudioClip[] clips;
    }

    [Header("Settings")]
    public sensoryscript senses;
    public newAiAnim anim;
    public Rigidbody RB;
    public tosaveitemscript tosave;
    public AudioSource source;
    public soundClass[] sounds;
    public float walkSpeed = 1.5f;
    public float runSpeed = 4f;
    public float turnSpeed = 5f;
    public float climbSpeed = 2f;
    /// <summary>
    /// Threats below seeValue are ignored. At or above chaseValue the NPC chases, or flees if flees
    /// is set; between the two it looks. With 0.2 and 1, a threat of 0.5 gives look and 1.2 gives
    /// chase.
    /// </summary>
    public float seeValue;
    public float chaseValue = 1f;
    public bool flees;
    /// <summary>
    /// A sleeper wakes only for a threat this strong that also reaches seeValue.
    /// </summary>
    public float wakeValue = 1f;
    public bool sleepsAtNight;
    /// <summary>
    /// Seconds without a threat before the NPC drops its target and wanders, idles or sleeps.
    /// </summary>
    public float memoryTime = 5f;
    public float wanderRadius = 10f;
    public float wanderInterval = 8f;
    public float attackDistance = 1.5f;
    public float attackInterval = 1f;
    public float attackDamage = 10f;
    public float playerNearDistance = 2f;

    [Header("Set in script")]
    public aiState state;
    public Transform target;
    public Transform targetPlayer;
    public CSteamID targetPlayerID;
    public bool sleeping;
    public bool isSeeing;
    public bool isChasing;
    /// <summary>
    /// While above zero, Act counts it down by one each frame and climbs toward the target's
    /// height.
    /// </summary>
    public int ladderV;
    /// <summary>
    /// Starting far in the past makes memory already expired and the first wander point and attack
    /// immediate.
    /// </summary>
    public float lastSensedTime = -1000f;
    public float lastWanderTime = -1000f;
    public float lastAttackTime = -1000f;

    /// <summary>
    /// What was last sent, so SyncState sends only changes.
    /// </summary>
    private bool sentSleeping, sentSeeing, sentChasing;
    private Transform sentPlayer;
    /// <summary>
    /// Sleeping as of the previous pass; true here while sleeping is now false means the NPC has
    /// just woken.
    /// </summary>
    private bool wasSleeping;

    private void Awake()
    {
        if (senses == null) senses = GetComponentInChildren<sensoryscript>();
        if (anim == null) anim = GetComponentInChildren<newAiAnim>();
        if (RB == null) RB = GetComponent<Rigidbody>();
        if (tosave == null) tosave = GetComponent<tosaveitemscript>();
        TargetNull();
        if (sleeping)
        {
            state = aiState.sleep;
        }
        wasSleeping = sleeping;
    }

    private void OnDestroy()
    {
        if (target != null)
        {
            // The target is a root object, so it would outlive the NPC without this.
            Destroy(target.gameObject);
        }
    }

    // The target transform always exists: where the NPC looks and goes.
    public void TargetNull()
    {
        if (target == null)
        {
            target = new GameObject(gameObject.name + " AI target").transform;
            target.position = transform.position + transform.forward * 5f;
        }
    }

    private void Update()
    {
        TargetNull();
        if (state == aiState.dead)
        {
            return;
        }
        if (InCharge())
        {
            Think();
        }
        if (targetPlayer != null)
        {
            target.position = targetPlayer.position;
        }
        Act(Time.deltaTime);
    }

    private bool InCharge()
    {
        return syncScript.IsHostOrSingle();
    }

    private static bool Night()
    {
        return napszakvaltakozas.s != null && napszakvaltakozas.s.este;
    }

    // The state machine, from the strongest threat sensed.
    public void Think()
    {
        stimul best = null;
        // Dead senses give no threat.
        if (senses != null && senses.alive)
        {
            foreach (stimul st in senses.stimuls)
            {
                // Only threat stimuli at or above seeValue compete; when two are equal, the first
                // one found is kept.
                if (st != null && st.tipus == stimulType.threat && st.value >= seeValue && (best == null || st.value > best.value))
                {
                    best = st;
                }
            }
        }
        aiState next = state;
        // A threat of at least wakeValue wakes the NPC in this same pass; anything weaker keeps it
        // asleep.
        if (sleeping)
        {
            if (best != null && best.value >= wakeValue)
            {
                sleeping = false;
            }
            else
            {
                next = aiState.sleep;
            }
        }
        if (!sleeping)
        {
            if (wasSleeping)
            {
                // woken (by a threat, or by breakablescript turning the target toward a hit): look there first
                lastSensedTime = Time.time;
                next = aiState.look;
            }
            if (best != null)
            {
                lastSensedTime = Time.time;
                // A threat near a player locks onto that player, whose position then drives the
                // target every frame; otherwise the target is the stimulus point.
                targetPlayer = PlayerNear(best.pos, out targetPlayerID);
                if (targetPlayer == null)
                {
                    target.position = best.pos;
                }
                next = best.value >= chaseValue ? (flees ? aiState.flee : aiState.chase) : aiState.look;
            }
            else if (Time.time - lastSensedTime > memoryTime)
            {
                // After memoryTime with no threat, a night sleeper falls asleep. Otherwise the NPC
                // wanders if wanderRadius is positive, or idles.
                targetPlayer = null;
                if (sleepsAtNight && Night())
                {
                    sleeping = true;
                    next = aiState.sleep;
                }
                else if (wanderRadius > 0f)
                {
                    // A new point is picked on entering wander and again every wanderInterval
                    // seconds, at the NPC's own height. With radius 10 it lies up to 10 units
                    // away.
                    if (state != aiState.wander || Time.time - lastWanderTime > wanderInterval)
                    {
                        lastWanderTime = Time.time;
                        Vector2 r = UnityEngine.Random.insideUnitCircle * wanderRadius;
                        target.position = transform.position + new Vector3(r.x, 0f, r.y);
                    }
                    next = aiState.wander;
                }
                else
                {
                    next = aiState.idle;
                }
            }
            // Chase becomes attack within attackDistance on the ground plane, and attack returns
            // to chase outside it; height is ignored.
            if ((next == aiState.chase || next == aiState.attack) && !flees)
            {
                next = Flat(target.position - transform.position).magnitude <= attackDistance ? aiState.attack : aiState.chase;
            }
        }
        wasSleeping = sleeping;
        SetState(next);
        // Attacks repeat at most once per attackInterval, however often Think runs.
        if (state == aiState.attack && Time.time - lastAttackTime >= attackInterval)
        {
            lastAttackTime = Time.time;
            Attack();
        }
    }

    private void SetState(aiState _state)
    {
        if (_state == state)
        {
            return;
        }
        aiState last = state;
        state = _state;
        // The flags always follow from state here, since they are what other players rebuild it
        // from.
        sleeping = state == aiState.sleep;
        isChasing = state == aiState.chase || state == aiState.attack || state == aiState.flee;
        isSeeing = isChasing || state == aiState.look;
        // The notice sound plays only on entering chase, attack or flee from a calmer state, not
        // when moving among them.
        if (isChasing && last != aiState.chase && last != aiState.attack && last != aiState.flee)
        {
            PlayRandom(soundType.notice, true);
        }
        SyncState(false);
    }

    private void Attack()
    {
        PlayRandom(soundType.attack, true);
        if (targetPlayer == null)
        {
            return;
        }
        fpscontroller local = mainscript.s != null ? mainscript.s.player : null;
        // The local player is damaged directly; any other player's damage is sent through
        // syncScript.
        if (local != null && targetPlayer == local.transform)
        {
            local.survival.Damage(attackDamage, true);
        }
        else if (syncScript.IsConnected())
        {
            mpplayerscript mp = targetPlayer.GetComponent<mpplayerscript>();
            if (mp != null)
            {
                syncScript.s.SendDmgPlayer(mp, attackDamage);
            }
        }
    }

    // Moves and turns the body for the current state and drives the animation.
    private void Act(float _dt)
    {
        if (ladderV > 0)
        {
            ladderV--;
        }
        Vector3 to = Flat(target.position - transform.position);
        float speed = 0f;
        Vector3 dir = to.normalized;
        switch (state)
        {
            case aiState.wander:
                // Wandering stops within 0.5 units of its point. Look, idle and attack stand still
                // and turn; sleep neither moves nor turns.
                speed = to.magnitude > 0.5f ? walkSpeed : 0f;
                break;
            case aiState.chase:
                speed = runSpeed;
                break;
            case aiState.flee:
                speed = runSpeed;
                // Fleeing runs straight away from the target, and the body turns to face that way.
                dir = -dir;
                break;
        }
        if (state != aiState.sleep && dir != Vector3.zero)
        {
            // Each frame covers turnSpeed times the frame time of the turn, capped at the whole
            // turn; at 5 and 0.02 s that is a tenth.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), Mathf.Clamp01(turnSpeed * _dt));
        }
        if (InCharge())
        {
            Vector3 v = dir * speed;
            // On a ladder while moving, it climbs at climbSpeed up or down toward the target's
            // height.
            float up = ladderV > 0 && speed > 0f ? climbSpeed * Mathf.Sign(target.position.y - transform.position.y) : 0f;
            if (RB != null && !RB.isKinematic)
            {
                // A non-kinematic body keeps its own vertical velocity except while climbing;
                // without one, the transform is moved directly.
                RB.velocity = new Vector3(v.x, ladderV > 0 ? up : RB.velocity.y, v.z);
            }
            else
            {
                transform.position += (v + Vector3.up * up) * _dt;
            }
        }
        if (anim != null)
        {
            // Speed as a fraction of runSpeed: walking at 1.5 with runSpeed 4 gives 0.375.
            anim.targetForward = runSpeed > 0f ? speed / runSpeed : 0f;
            // The signed angle over 90 degrees, clamped to -1..1: a target 45 degrees to the right
            // gives 0.5.
            anim.targetTurn = dir == Vector3.zero ? 0f : Mathf.Clamp(Vector3.SignedAngle(transform.forward, dir, Vector3.up) / 90f, -1f, 1f);
            anim.duck = false;
        }
    }

    private static Vector3 Flat(Vector3 _v)
    {
        return new Vector3(_v.x, 0f, _v.z);
    }

    // The player (this one or another) standing at a sensed position, if any.
    private Transform PlayerNear(Vector3 _pos, out CSteamID _id)
    {
        _id = (CSteamID)0;
        float limit = playerNearDistance * playerNearDistance;
        fpscontroller local = mainscript.s != null ? mainscript.s.player : null;
        // The local player is checked first, then the other players; the first one within range
        // wins, and the id stays zero when not connected.
        if (local != null && (local.transform.position - _pos).sqrMagnitude <= limit)
        {
            if (syncScript.IsConnected())
            {
                _id = syncScript.OwnID();
            }
            return local.transform;
        }
        if (syncScript.IsConnected() && syncScript.s != null)
        {
            foreach (KeyValuePair<CSteamID, syncScript.playerSyncClass> p in syncScript.s.players)
            {
                if (p.Value.player != null && (p.Value.player.transform.position - _pos).sqrMagnitude <= limit)
                {
                    _id = p.Key;
                    return p.Value.player.transform;
                }
            }
        }
        return null;
    }

    // Sends the state to the other players when it changed (or always, with _force).
    public void SyncState(bool _force)
    {
        // Only a connected game in charge sends, and only for an NPC that has a save id to name it
        // by.
        if (!syncScript.IsConnected() || !InCharge() || tosave == null)
        {
            return;
        }
        if (!_force && sentSleeping == sleeping && sentSeeing == isSeeing && sentChasing == isChasing && sentPlayer == targetPlayer)
        {
            return;
        }
        sentSleeping = sleeping;
        sentSeeing = isSeeing;
        sentChasing = isChasing;
        sentPlayer = targetPlayer;
        // A known player goes by Steam id. A seeing, chasing or wandering NPC sends its target
        // point in global coordinates; otherwise only the flags go.
        if (targetPlayer != null && (ulong)targetPlayerID != 0)
        {
            syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing, (ulong)targetPlayerID);
        }
        else if (isSeeing || isChasing || state == aiState.wander)
        {
            syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing, mainscript.GlobalFromUnityPos(target.position));
        }
        else
        {
            syncScript.s.SendAIState(tosave.idInSave, sleeping, isSeeing, isChasing);
        }
    }

    // The state as the host's brain decided it.
    public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing)
    {
        if (state == aiState.dead)
        {
            return;
        }
        sleeping = _sleeping;
        isSeeing = _isSeeing;
        isChasing = _isChasing;
        if (sleeping)
        {
            state = aiState.sleep;
        }
        else if (isChasing)
        {
            // Attack is judged here from this game's own distance, since the flags carry no attack
            // state.
            state = Flat(target.position - transform.position).magnitude <= attackDistance ? aiState.attack : (flees ? aiState.flee : aiState.chase);
        }
        else if (isSeeing)
        {
            state = aiState.look;
        }
        else
        {
            state = aiState.idle;
        }
        wasSleeping = sleeping;
    }

    public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing, Vector3d _targetPos)
    {
        TargetNull();
        targetPlayer = null;
        target.position = mainscript.UnityPosFromGlobal(_targetPos);
        UpdState(_sleeping, _isSeeing, _isChasing);
        // All flags false with a target point means wander, matching SyncState; the flags-only
        // overload would give idle.
        if (!_sleeping && !_isSeeing && !_isChasing)
        {
            state = aiState.wander;
        }
    }

    public void UpdState(bool _sleeping, bool _isSeeing, bool _isChasing, CSteamID _steamID)
    {
        TargetNull();
        targetPlayerID = _steamID;
        targetPlayer = null;
        // The id resolves to the local player or a known other player; if neither is found, the
        // target keeps its old position.
        if (mainscript.s != null && mainscript.s.player != null && _steamID == syncScript.OwnID())
        {
            targetPlayer = mainscript.s.player.transform;
        }
        else if (syncScript.s != null)
        {
            syncScript.playerSyncClass p = syncScript.s.GetPlayerBySteamID(_steamID);
            if (p != null && p.player != null)
            {
                targetPlayer = p.player.transform;
            }
        }
        if (targetPlayer != null)
        {
            target.position = targetPlayer.position;
        }
        UpdState(_sleeping, _isSeeing, _isChasing);
    }

    // Plays sound _index of _soundType; with _sync the other players hear it too.
    public void SoundSound(int _soundType, int _index, float _pitch, bool _sync)
    {
        // Missing arrays or out-of-range indices play and send nothing.
        if (sounds == null || _soundType < 0 || _soundType >= sounds.Length || sounds[_soundType] == null)
        {
            return;
        }
        AudioClip[] clips = sounds[_soundType].clips;
        if (clips == null || _index < 0 || _index >= clips.Length)
        {
            return;
        }
        if (source != null)
        {
            source.pitch = _pitch;
            source.PlayOneShot(clips[_index]);
        }
        // Type, clip index and pitch are sent, so the other players' games can pick the same clip.
        if (_sync && syncScript.IsConnected() && tosave != null)
        {
            syncScript.s.SendAISound(tosave.idInSave, _soundType, _index, _pitch);
        }
    }

    private void PlayRandom(soundType _type, bool _sync)
    {
        int t = (int)_type;
        // The clip is chosen at random and the pitch falls between 0.9 and 1.1; a type with no
        // clips stays silent.
        if (sounds != null && t < sounds.Length && sounds[t] != null && sounds[t].clips != null && sounds[t].clips.Length > 0)
        {
            SoundSound(t, UnityEngine.Random.Range(0, sounds[t].clips.Length), UnityEngine.Random.Range(0.9f, 1.1f), _sync);
        }
    }

    // Killed (breakablescript.Break on every player's game): the brain stops; with _sound it cries out.
    public void Die(bool _sound)
    {
        if (state == aiState.dead)
        {
            return;
        }
        state = aiState.dead;
        sleeping = false;
        isSeeing = false;
        isChasing = false;
        targetPlayer = null;
        if (senses != null)
        {
            senses.alive = false;
        }
        if (anim != null)
        {
            anim.targetForward = 0f;
            anim.targetTurn = 0f;
        }
        if (RB != null)
        {
            // Gravity is turned on so a non-kinematic body falls.
            RB.useGravity = true;
        }
        if (_sound)
        {
            // The death cry is not synced, since each game plays its own when Die runs there.
            PlayRandom(soundType.die, false);
        }
    }
}
