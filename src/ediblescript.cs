/*
 * Manages a food item that is eaten either in steps or continuously. In step mode, each bite
 * advances index, which selects the single visible part, or the visible group of parts when
 * moreParts is set. In continuous mode, hp drains from 1 to 0 and each part is blended between its
 * end and start poses. Eat returns this bite's food value and outputs the other values; UpdParts
 * then refreshes the visuals and can send index, hp and ateOnce through syncScript. Shot can split
 * off a new copy of the item holding half of the remaining pieces, and Update keeps auto-eating
 * once the first bite has happened.
 */
using UnityEngine;

public class ediblescript : MonoBehaviour
{
    public tosaveitemscript tosave;
    public bool isSmoke;
    public bool hasParticle;
    public Transform particlePos;
    public mainscript.foodParticleType particleType;
    public int minParticle;
    public int maxParticle;
    public enum soundType { eat, crunchy }
    public soundType sound;
    public GameObject[] parts;
    public bool moreParts;
    [System.Serializable] public class foodPart
    {
        public GameObject[] parts;
    }
    public foodPart[] moreFoodParts;
    public Transform[] start;
    public Transform[] end;
    public ls.w text;
    public int index;
    public bool continous;
    public bool continousAuto;
    public float autoEatSpeed;
    /// <summary>
    /// Set by the first successful Eat call and sent with the sync data; while it is false, Start
    /// resets hp to 1.
    /// </summary>
    public bool ateOnce;
    public bool destroyOnEnd;
    public float hp;
    public float eatSpeed;
    public float foodValue;
    public float waterValue;
    public float shitValue;
    public float hpValue;
    public bool dontShowStats;
    public bool emberInAuto;
    public bool spawnIfShot;
    public emberScript ember;
    AudioClip clip;
    float volume;
    int r;
    void Start()
    {
        if (!ateOnce)
            hp = 1;
        if (particlePos == null)
            particlePos = transform;
        // Only the host or a single-player game broadcasts the initial state; other clients
        // refresh locally.
        UpdParts(syncScript.IsHostOrSingle());
    }
    /// <summary>
    /// With spawnIfShot and at least two pieces left, half of them (rounded down) are removed here
    /// and given to a spawned copy. Example: 5 parts at index 1 leaves 4, so toSpawn is 2, this
    /// item moves to index 3 and the copy keeps 2 pieces. When no split happens, onlySeparate true
    /// makes the shot do nothing.
    /// </summary>
    public void Shot(bool onlySeparate)
    {
        if (spawnIfShot)
        {
            int toSpawn = 0;
            if (moreParts)
            {
                if (moreFoodParts.Length - index >= 2)
                    toSpawn = (moreFoodParts.Length - index)/2;
            }
            else
            {
                if (parts.Length - index >= 2)
                    toSpawn = (parts.Length - index) / 2;
            }
            // Each removal is a silent Eat call; in continuous mode this only drains eatSpeed
            // times deltaTime from hp.
            for(int i = 0; i < toSpawn; i++)
            {
                RemoveOne();
            }
            if (toSpawn == 0)
            {
                if (!onlySeparate)
                    RemoveOne();
            }
            else
            {
                Spawn(toSpawn);
            }
        }
        else
        {
            if (!onlySeparate)
                RemoveOne();
        }
    }
    void RemoveOne()
    {
        float s, h, w;
        Eat(out s, out h, out w, false);
    }
    void Spawn(int _spawn)
    {
        // The copy is a fresh item from the database with this item's id, turned 180 degrees
        // around Y.
        ediblescript e = Instantiate(itemdatabase.s.Item(tosave.id), transform.position, transform.rotation * Quaternion.Euler(0, 180, 0)).GetComponent<ediblescript>();
        e.SetRemainingTo(_spawn);
        e.tosave.FStart();
    }
    /// <summary>
    /// Turns a count of remaining pieces into an index; for example, 5 parts with 2 remaining gives
    /// index 3.
    /// </summary>
    void SetRemainingTo(int i)
    {
        if (moreParts)
            i = (moreFoodParts.Length) - i;
        else
            i = (parts.Length) - i;
        SetIndexTo(i);
    }
    void SetIndexTo(int _index)
    {
        index = _index;
        UpdParts(true);
    }
    /// <summary>
    /// When hp is already 0 or below, returns 0 with all outputs zeroed. Otherwise, the amounts are
    /// the totals divided by the part or group count in both modes. For example, a foodValue of 30
    /// over 3 groups returns 10.
    /// </summary>
    public float Eat(out float _shitvalue, out float _hpValue, out float _waterValue, bool _playSound, bool auto = false)
    {
        _shitvalue = 0;
        _hpValue = 0;
        _waterValue = 0;
        if (hp <= 0)
            return 0;
        ateOnce = true;
        if (continous)
        {
            float hpdec;
            if (auto)
                hpdec = autoEatSpeed * Time.deltaTime;
            else
                hpdec = eatSpeed * Time.deltaTime;
            hp = Mathf.Clamp(hp - hpdec, 0,1);
            // Manual eating always heats the ember, auto-eating only when emberInAuto is set; the
            // ember is finished once hp reaches 0.
            if (ember != null && (!auto || emberInAuto))
            {
                ember.Up();
                if (hp <= 0)
                    ember.End();
            }
        }
        else
        {
            index++;
            if (_playSound)
            {
                switch (sound)
                {
                    case soundType.eat:
                        clip = mainscript.s.soundEat[Random.Range(0, mainscript.s.soundEat.Length)];
                        volume = mainscript.s.eatVolume;
                        break;
                    case soundType.crunchy:
                        clip = mainscript.s.soundEatCrunchy[Random.Range(0, mainscript.s.soundEatCrunchy.Length)];
                        volume = mainscript.s.eatCrunchyVolume;
                        break;
                }
                mainscript.PlayClipAtPoint(clip, mainscript.s.player.Cam.transform.position, volume);
            }
        }
        if (hasParticle)
        {
            // The integer Random.Range excludes its upper bound, so the +1 makes maxParticle
            // reachable; a roll of 0 emits nothing.
            r = Random.Range(minParticle, maxParticle + 1);
            if (r > 0)
                mainscript.s.FoodParticle(particleType, particlePos.position, particlePos.forward, r);
        }
        UpdParts(true);
        if (moreParts)
        {
            _shitvalue = shitValue / moreFoodParts.Length;
            _hpValue = hpValue / moreFoodParts.Length;
            _waterValue = waterValue / moreFoodParts.Length;
            return foodValue / moreFoodParts.Length;
        }
        else
        {
            _shitvalue = shitValue / parts.Length;
            _hpValue = hpValue / parts.Length;
            _waterValue = waterValue / parts.Length;
            return foodValue / parts.Length;
        }

    }
    private void Update()
    {
        // Auto-eating starts only after a first Eat call has set ateOnce.
        if (continousAuto && ateOnce)
        {
            float s, h, w;
            Eat(out s, out h, out w, true, true);
        }
    }
    /// <summary>
    /// In continuous mode, hp 1 gives the start pose and hp 0 the end pose, so start and end need
    /// entries for every part. In step mode, everything is hidden and then the entry at index is
    /// shown. Once index is past the last entry, destroyOnEnd removes the object.
    /// </summary>
    public void UpdParts(bool _updMulti)
    {
        if (continous)
        {
            for (int c = 0; c < parts.Length; c++)
            {
                parts[c].transform.position = Vector3.Lerp(end[c].position, start[c].position, hp);
                parts[c].transform.rotation = Quaternion.Lerp(end[c].rotation, start[c].rotation, hp);
                parts[c].transform.localScale = Vector3.Lerp(end[c].localScale, start[c].localScale, hp);
            }
        }
        else
        {
            if (moreParts)
            {
                for (int c = 0; c < moreFoodParts.Length; c++)
                {
                    for (int d = 0; d < moreFoodParts[c].parts.Length; d++)
                        moreFoodParts[c].parts[d].SetActive(false);
                }
                if (index < moreFoodParts.Length)
                {
                    for (int d = 0; d < moreFoodParts[index].parts.Length; d++)
                        moreFoodParts[index].parts[d].SetActive(true);
                }
                else
                {
                    if (destroyOnEnd)
                    {
                        // Detach is called on every attachablescript in the hierarchy before the
                        // whole object, children included, is destroyed.
                        foreach (attachablescript a in GetComponentsInChildren<attachablescript>())
                            a.Detach();
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                for (int c = 0; c < parts.Length; c++)
                    parts[c].SetActive(false);
                if (index < parts.Length)
                {
                    parts[index].SetActive(true);
                }
                else
                {
                    if (destroyOnEnd)
                    {
                        foreach (attachablescript a in GetComponentsInChildren<attachablescript>())
                            a.Detach();
                        Destroy(gameObject);
                    }
                }
            }
        }

        if (_updMulti)
            UpdMulti();
    }
    public void UpdMulti()
    {
        // Sending happens only while connected.
        if (syncScript.IsConnected())
        {
            syncScript.s.SendFood(tosave.idInSave, index, hp, ateOnce);
        }
    }
}
