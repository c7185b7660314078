using UnityEngine;

// On a collider of the player's body: leads what hits it (explosion) to the player it belongs to.
public class fpscontrollerholder : MonoBehaviour
{
    public fpscontroller player;

    private void Awake()
    {
        if (player == null)
        {
            player = GetComponentInParent<fpscontroller>();
        }
    }
}
