/*
 * Ties sunglasses to a wearable: while worn they set the global sun flare flag and the sunglasses
 * post-processing profile, and taking them off clears both. Start registers with the wearable and
 * applies the worn state at once.
 */
using UnityEngine;

public class szbglasscript : MonoBehaviour {
    public wearable w;
    public UnityEngine.Rendering.PostProcessing.PostProcessProfile PP;
    public bool disableLensFlare;
    
    void Start() {
        w.sunglass = this;
        if (w.wearing) {
            Puton(w.wearing);
        }
    }
    
    public void Puton(bool puton) {
        if (puton) {
            mainscript.s.disableSunFlare = disableLensFlare;
            // With no profile assigned, whatever profile the volume already holds is kept.
            if (PP != null) {
                mainscript.s.PPVSunGlasses.profile = PP;
            }
        } else {
            mainscript.s.disableSunFlare = false;
            mainscript.s.PPVSunGlasses.profile = null;
        }
    }
}
