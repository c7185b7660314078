/*
 * Marks whatever stays inside this trigger as being on a ladder. For the player (layer 12) it sets
 * ladderV to 5 and claims TLadder if no ladder is held. For a collider with a newAiScript parent
 * it sets that AI's ladderV to 5. Any other collider stops colliding with Col.
 */
using UnityEngine;

public class ladderscript : MonoBehaviour
{
    public Transform T;
    public Collider Col;
    public float speed;
    public newAiScript tempAI;

    public bool started;

    // Start is called before the first frame update
    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        // This guard lets FStart be called before Start without repeating the setup.
        if (started) {
            return;
        }

        started = true;
        if (T == null) {
            T = transform;
        }

        if (Col == null) {
            Col = GetComponent<Collider>();
        }
        if (speed == 0) {
            speed = 1;
        }
    }

    void OnTriggerStay(Collider c)
    {
        tempAI = null;
        if (c.gameObject.layer == 12) {
            mainscript.s.player.ladderV = 5;
            if (mainscript.s.player.TLadder == null) {
                mainscript.s.player.TLadder = this;
            }
        }
        else {
            tempAI = c.GetComponentInParent<newAiScript>();
        }

        if(tempAI == null && c.gameObject.layer != 12) {
            Physics.IgnoreCollision(c, Col);
        }
        else if(tempAI != null) {
            tempAI.ladderV = 5;
        }
    }
}
