using UnityEngine;

// A reflection probe that a mirror sees: reflectionMainScript switches it; it renders before the camera that shows it
// does (makeinvisible.PreRender calls PreRender).
public class seeReflections : MonoBehaviour
{
    public ReflectionProbe probe;
    public bool see;
    public float distance;

    void Start()
    {
        if (probe == null) probe = GetComponent<ReflectionProbe>();
        if (reflectionMainScript.s != null && !reflectionMainScript.s.sees.Contains(this))
        {
            reflectionMainScript.s.sees.Add(this);
        }
        Turn(false, false);
    }

    void OnDestroy()
    {
        if (reflectionMainScript.s != null)
        {
            reflectionMainScript.s.sees.Remove(this);
        }
    }

    public void Turn(bool _on, bool _render)
    {
        see = _on;
        if (probe == null) return;
        probe.enabled = _on;
        if (_on && _render) probe.RenderProbe();
    }

    public void PreRender()
    {
        if (see && probe != null && probe.enabled)
        {
            probe.RenderProbe();
        }
    }
}
