/*
 * Hides one renderer from this camera only, then restores its earlier enabled state after
 * rendering.
 */
using UnityEngine;

public class dontrenderoneobject : MonoBehaviour
{
    public Renderer r;
    bool asd;
    private void OnPreCull() {
        asd = r.enabled;
        r.enabled = false;
    }
    private void OnPostRender() {
        r.enabled = asd;
    }
}
