using UnityEngine;

public class onlyshowwhencheat : MonoBehaviour
{
    Renderer R;
    // Start is called before the first frame update
    void Start()
    {
        R = GetComponent<Renderer>();
        // Without a Renderer the component turns itself off, so Update never runs.
        if(R == null)
        {
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Visible only in dev mode, checked every frame.
        R.enabled = settingsscript.s.S.BDevMode;
    }
}
