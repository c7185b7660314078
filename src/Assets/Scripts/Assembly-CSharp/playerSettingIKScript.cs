/*
 * Points the Animator's look-at IK at a spot that follows the mouse while a hover is active, then
 * eases it back to a default point. OnHoverStart and OnHoverEnd set the flag, and every IK pass
 * moves the smoothed point v toward the current goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerSettingIKScript : MonoBehaviour {
	public Animator anim;
	public Transform defaultTarget;
	public Transform target;
    public float lerpSpeed;
    public float lerpTimeStart;
    public float targertMouseMultiplier;
    public RectTransform center;
    public Vector3 v;
    public float lastTime;
    public bool lookAtTarget;
    // Use this for initialization
    void Start()
    {
		v = defaultTarget.position;
    }

	//a callback for calculating IK
	void OnAnimatorIK(int layerIndex)
	{
        // After hover ends, the mouse-following branch keeps running until lerpTimeStart seconds
        // have passed since lastTime, which is refreshed on every hovering pass.
        if (lookAtTarget || Time.unscaledTime - lastTime < lerpTimeStart)
        {
            if (lookAtTarget)
                lastTime = Time.unscaledTime;
            // The pixel offset from center is scaled, so a mouse 100 pixels right of center with a
            // multiplier of 0.01 puts the target 1 unit right of the default.
            target.position = (defaultTarget.position + new Vector3(Input.mousePosition.x - center.position.x, Input.mousePosition.y - center.position.y, 0) * targertMouseMultiplier);
            v = Vector3.Lerp(v, target.position, Time.unscaledDeltaTime * lerpSpeed);
        }
        else 
        {
            target.position = defaultTarget.position;
            v = Vector3.Lerp(v, defaultTarget.position, Time.unscaledDeltaTime * lerpSpeed);
        }

        anim.SetLookAtWeight(1);
        anim.SetLookAtPosition(v);
    }

    public void OnHoverStart()
    {
        lookAtTarget = true;
    }
    public void OnHoverEnd()
    {
        lookAtTarget = false;
    }
}// class playerSettingIKScript
