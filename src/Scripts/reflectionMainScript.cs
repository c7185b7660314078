using System.Collections.Generic;
using UnityEngine;

// Which of the reflections that mirrors see (seeReflections) render: all off when the mirror setting is off
// (mainscript.SetMirrors calls Turn), otherwise the nearest few to the mirror camera's head (SeeUpd, each mirror update).
public class reflectionMainScript : MonoBehaviour
{
    public static reflectionMainScript s;

    public List<seeReflections> sees = new List<seeReflections>();
    public bool on = true;
    public float maxDist = 30f;
    public int maxCount = 2;

    void Awake()
    {
        s = this;
    }

    public void Turn(bool _on, bool _render)
    {
        on = _on;
        sees.RemoveAll(x => x == null);
        if (!_on)
        {
            foreach (var r in sees) r.Turn(false, false);
        }
        else if (_render)
        {
            foreach (var r in sees)
            {
                if (r.see) r.Turn(true, true);
            }
        }
    }

    public static void SeeUpd(Camera _cam, Vector3 _headPos)
    {
        if (s == null) return;
        s.sees.RemoveAll(x => x == null);
        foreach (var r in s.sees) r.distance = Vector3.Distance(r.transform.position, _headPos);
        s.sees.Sort((a, b) => a.distance.CompareTo(b.distance));
        for (int i = 0; i < s.sees.Count; i++)
        {
            bool see = s.on && i < s.maxCount && s.sees[i].distance <= s.maxDist;
            if (see != s.sees[i].see) s.sees[i].Turn(see, see);
        }
    }
}
