using UnityEngine;

public class onRender3DcamCanv : MonoBehaviour
{
    public Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        if(cam == null)
        {
            cam = GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Logs every render of this camera, passing the object as context so it can be selected from
    /// the log.
    /// </summary>
    private void OnPreRender()
    {
        Debug.Log(gameObject,gameObject);
    }
}
