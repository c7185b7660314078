/*
 * Shows a screen's on or off material on a renderer. The on material is a per-instance copy of
 * defMaterial made on the first Upd. Connect sets its emission map to a render texture and
 * Disconnect clears it, while Turned flips the power flag and reapplies the material.
 */
using UnityEngine;

public class displayscript : MonoBehaviour
{
    public Material defMaterial;
    public Material OffMaterial;
    public Material material;
    public RenderTexture input;
    public Renderer R;
    public bool ON;
    public computerscript computer;

    public void Turned(){
        ON = !ON;
        Upd();
    }

    public void Upd(){
        if(material == null){
            material = new Material(defMaterial);
        }
        if(ON){
            R.material = material;
        }else{
            R.material = OffMaterial;
        }
    }

    void Start()
    {
        Upd();
    }

    public void Connect(computerscript c, RenderTexture _input){
        computer = c;
        // Upd runs before SetTexture so that the material copy exists even if Start has not run
        // yet.
        Upd();
        input = _input;
        material.SetTexture("_EmissionMap", input);
    }

    public void Disconnect(){
        computer = null;
        Upd();
        material.SetTexture("_EmissionMap", null);
    }
}
