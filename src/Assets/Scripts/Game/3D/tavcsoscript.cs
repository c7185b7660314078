/*
 * Renders CamR into a render texture owned by this instance and shows it through a copied material
 * on every renderer in R. It also drives the depth-of-field focus and the vignette mask of a
 * post-processing profile. Start must run before Update, because it builds the texture and
 * material and fetches the dof and vignette settings. Focusing only moves focusDistance; Update
 * writes it to the profile only on frames where V is above zero.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class tavcsoscript : MonoBehaviour
{
    public makeinvisible makeInvisible;
    public float eyeDist;
    public PostProcessProfile tavcsoProfile;
    public float focusDistance;
    public float focusDistanceSens;
    public float minfocusDistance;
    public float maxfocusDistance;
    public float minfov;
    public float maxfov;
    public float fov;
    public Camera CamR;
    public float currentFov;
    public Material defM;
    public RenderTexture defRt;
    public Renderer[] R;
    public int V;
    public Material M;
    public RenderTexture rt;
    DepthOfField dof;
    public Vignette vignette;
    public TextureParameter defVignette;
    public TextureParameter m3DVignette;
    void Start()
    {
        // Copying defRt's settings gives each instance its own texture, so several of these
        // objects do not draw into one shared target.
        rt = new RenderTexture(defRt);
        CamR.targetTexture = rt;
        M = new Material(defM);
        M.mainTexture = rt;
        rt.Create();
        M.SetTexture("_EmissionMap", rt);
        foreach(var R in R)
        {
            R.material = M;
        }
        // TryGetSettings leaves dof or vignette null when the profile lacks that effect, which is
        // why Update checks them before use.
        tavcsoProfile.TryGetSettings(out dof);
        tavcsoProfile.TryGetSettings(out vignette);
    }

    void OnDestroy()
    {
        if(rt != null)
        {
            rt.Release();
        }
    }

    void Update()
    {
        if(mainscript.s.crsrLocked)
        {
            // While the cursor is locked and V is positive, each frame counts V down with CamR off
            // and reapplies focus and vignette; once V reaches zero the camera is switched on.
            if(V>0)
            {
                V--;
                CamR.gameObject.SetActive(false);
                if (dof != null)
                {
                    focusDistance = Mathf.Clamp(focusDistance, minfocusDistance, maxfocusDistance);
                    dof.focusDistance.value = focusDistance;
                    // Near focus gives the wider angle: with limits 1 and 11, focus 1 yields
                    // maxfov, focus 11 yields minfov and focus 6 the midpoint.
                    currentFov = Mathf.Lerp(minfov, maxfov, Mathf.InverseLerp(maxfocusDistance, minfocusDistance, focusDistance));
                }
                if (vignette != null)
                {
                    vignette.mask.value = (settingsscript.s.S.IStereo3D == 2 || settingsscript.s.S.IStereo3D == 3) ? m3DVignette : defVignette;
                }
            }
            else
            {
                CamR.gameObject.SetActive(true);
            }
        }
        else
        {
            CamR.gameObject.SetActive(false);
        }
    }

    public void Focusing(float pf)
    {
        focusDistance += pf * focusDistanceSens;
    }
}
