using UnityEngine;

// A rabbit: a creature of a random size, with a brain (aiscript), senses (sensoryscript) and a body that
// breaks when hurt (breakablescript). Its size, health and senses are saved (save_nyulscript); an EMP
// makes it evil (GetEvil, from empscript through electronicsscript).
public class nyulscript : MonoBehaviour
{
    [Header("Settings")]
    public aiscript AI;
    public sensoryscript senses;
    public breakablescript breakable;
    public float minSize = 0.7f;
    public float maxSize = 1.3f;
    public float maxHealth = 10f;

    [Header("Set in script")]
    public float size;
    public bool started;
    public bool counted;
    public bool countedAlive;
    private Vector3 defScale;
    private float defMass;
    private float defSpeed = -1f;

    private void Awake()
    {
        if (AI == null) AI = GetComponent<aiscript>();
        if (senses == null) senses = GetComponentInChildren<sensoryscript>();
        if (breakable == null) breakable = GetComponent<breakablescript>();
        if (breakable != null && breakable.AI == null) breakable.AI = AI;
        defScale = transform.localScale;
        Rigidbody rb = GetComponent<Rigidbody>();
        defMass = rb != null ? rb.mass : 0f;
    }

    private void Start()
    {
        if (size <= 0f)
        {
            SetBasedOnSize(Random.Range(minSize, maxSize));
            SetHealth(maxHealth * size);
        }
    }

    private void Update()
    {
        if (!started)
        {
            started = true;
            if (!counted && mainscript.s != null)
            {
                counted = true;
                mainscript.s.nyulAll++;
            }
        }
        bool alive = senses == null || senses.alive;
        if (alive != countedAlive && mainscript.s != null)
        {
            countedAlive = alive;
            mainscript.s.nyulAlive += alive ? 1 : -1;
        }
    }

    private void OnDestroy()
    {
        if (mainscript.s == null)
        {
            return;
        }
        if (counted)
        {
            mainscript.s.nyulAll--;
        }
        if (countedAlive)
        {
            mainscript.s.nyulAlive--;
        }
    }

    // Scales the body, its weight and its stride by _size.
    public void SetBasedOnSize(float _size)
    {
        size = _size;
        transform.localScale = defScale * size;
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null && defMass > 0f)
        {
            rb.mass = defMass * size;
        }
        if (AI != null)
        {
            if (defSpeed < 0f)
            {
                defSpeed = AI.speedModifier;
            }
            AI.speedModifier = defSpeed * size;
        }
    }

    // The health its body has left (breakablescript.shootHealth: a rabbit breaks when shot).
    public void SetHealth(float _hp)
    {
        if (breakable == null)
        {
            return;
        }
        breakable.shootHealth = _hp;
    }

    // An EMP jams it: evil for a while after the last call, or for good with _forever.
    public void GetEvil(bool _forever)
    {
        if (AI == null)
        {
            return;
        }
        AI.evil = true;
        AI.evilUntil = _forever ? float.MaxValue : Time.time + AI.evilTime;
    }
}
