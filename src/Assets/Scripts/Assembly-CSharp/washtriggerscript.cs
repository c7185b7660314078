/*
 * A dirty spot cleaned by building up wash progress. Wash adds gain when the item database's table
 * allows the tool for this CleanProperty, or when called as a weapon; once progress exceeds 1, it
 * calls GotClean. GotClean hides the object and its linked objects or destroys it. GotDirty
 * reactivates them and resets progress. The spot may also disable itself at random on start.
 */
using UnityEngine;

public class washtriggerscript : MonoBehaviour
{
    public itemdatabase.cleanProperty CleanProperty;
    public bool neverRepair = false;
    public GameObject[] objects;
    public float repairValue = 0;
    public bool ON = false;
    public bool destroyOnRepair;
    public bool washOnShoot;
    public GameObject particleOnDestroy;

    public float chanceToStartDisabled;
    public bool CanWash(int tipus)
    {
        // Selects the table row by CleanProperty and the column by tool index.
        return itemdatabase.s.cleanProperties[(int)CleanProperty][tipus];
    }
    private void Start()
    {
        // e.g. a chance of 0.25 hides about one spot in four at start.
        if(chanceToStartDisabled > 0 && Random.Range(0f, 1f) < chanceToStartDisabled)
        {
            gameObject.SetActive(false);
        }
    }
    public bool Wash(int tool, float gain, drotkefescript drot)
    {
        return Wash(false, tool, gain, drot);
    }
    public bool Wash(bool _weapon, int tool, float gain, drotkefescript drot)
    {
        if (CanWash(tool) || _weapon)
        {
            repairValue += gain;
            // Progress must exceed 1; e.g. 0.3 per call cleans on the fourth call (1.2). With
            // neverRepair, progress keeps growing without cleaning, and the call still returns
            // true.
            if (repairValue > 1 && !neverRepair)
            {
                GotClean();
                // Only the tool passed in, if any, has Romlas called, and only when cleaning
                // completes.
                if (drot != null) drot.Romlas();
            }
            return true;
        }
        return false;
    }
    public void GotDirty()
    {
        gameObject.SetActive(true);
        repairValue = 0;
        ON = true;
        foreach (GameObject o in objects)
            o.SetActive(true);
    }
    public void GotClean()
    {
        if (destroyOnRepair)
        {
            if (particleOnDestroy != null) Instantiate(particleOnDestroy, transform.position, Quaternion.identity);
            // Destroy takes effect at the end of the frame, so the lines below still run on this
            // object.
            Destroy(gameObject);
        }
        gameObject.SetActive(false);
        repairValue = 0;
        ON = false;
        foreach (GameObject o in objects)
            o.SetActive(false);
    }
}
