using UnityEngine;

// The player's screenshot cameras (fpscontroller.screenshot, depthscreenshot); nothing calls into them.
public class screenshotscript : MonoBehaviour
{
}
