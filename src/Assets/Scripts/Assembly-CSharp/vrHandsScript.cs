/*
 * Holds the shared instance of the VR hands rig and turns the rig, its hand graphics and its
 * lasers on or off depending on whether VR is active. Every LateUpdate it pins itself to its
 * parent's origin and then lets both interactive hands copy their tracked poses.
 */
using UnityEngine;

public class vrHandsScript : MonoBehaviour
{
    public static vrHandsScript s;
    public handControllerInputScript LH;
    public handControllerInputScript RH;
    public vrInteractHandScript vrLH;
    public vrInteractHandScript vrRH;
    private void Awake()
    {
        // Awake overwrites s, so the last instance awakened becomes the shared one.
        s = this;
    }
    public void Init()
    {
        if (mainscript.IsVR())
        {
            SetVisible(true);
            gameObject.SetActive(true);
            enabled = true;
        }
        else
        {
            SetVisible(false);
            gameObject.SetActive(false);
            enabled = false;
        }
    }
    private void LateUpdate()
    {
        LUpd();
    }
    public void LUpd()
    {
        // Reset every frame so the rig sits exactly on its parent before the hands are posed.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        vrLH.LUpd();
        vrRH.LUpd();
    }
    public void SetVisible(bool _visible)
    {
        LH.graphics.gameObject.SetActive(_visible);
        RH.graphics.gameObject.SetActive(_visible);
        LH.laserT.gameObject.SetActive(_visible);
        RH.laserT.gameObject.SetActive(_visible);
    }
}
