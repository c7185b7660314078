using UnityEngine;

// Added by tosaveitemscript.FStart to gibs that should not stay (scaleDestroyOnStart, or reduced gibs):
// after a while the object shrinks away and is destroyed.
public class scaleDestroyScript : MonoBehaviour
{
    public float delay = 5f;
    public float duration = 2f;

    private float startTime;
    private Vector3 startScale;

    private void Start()
    {
        startTime = Time.time;
        startScale = transform.localScale;
    }

    private void Update()
    {
        float t = Time.time - startTime - delay;
        if (t < 0f)
        {
            return;
        }
        if (t >= duration)
        {
            Destroy(gameObject);
            return;
        }
        transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t / duration);
    }
}
