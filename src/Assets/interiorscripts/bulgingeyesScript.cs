/*
 * Scales a set of transforms between startScale and endScale while the owning player is zooming.
 * Start looks for an fpscontroller among the parents, then for an mpplayerscript; with neither,
 * Update deactivates the object. current eases toward 1 or 0 at speedF or speedB, and Refresh maps
 * it through one curve per axis. DisableControl freezes the scale by making Refresh return early,
 * while current keeps updating.
 */
using UnityEngine;

public class bulgingeyesScript : MonoBehaviour
{
	private enum eyeType
    {
		none,
		player,
		mpplayer
	}
	public Transform[] T;
	public Vector3 startScale;
	public Vector3 endScale;
	public AnimationCurve animx;
	public AnimationCurve animy;
	public AnimationCurve animz;
	public float speedF;
	public float speedB;
	public float current;
	public Vector3 currentScale;
	public bool active;
	eyeType eyetype;
	fpscontroller fps;
	mpplayerscript mps;
	public bool disabled;
	public void DisableControl()
    {
		disabled = true;
    }
	void Start()
    {
		eyetype = eyeType.none;
		if (fps == null)
        {
			fps = GetComponentInParent<fpscontroller>();
        }
		if (fps != null)
        {
			eyetype = eyeType.player;
        }
		else
        {
			if (mps == null)
			{
				mps = GetComponentInParent<mpplayerscript>();
			}
			if(mps != null)
            {
				eyetype = eyeType.mpplayer;
			}
        }
    }
	private void Update()
	{
		switch (eyetype)
        {
			case eyeType.none:
            default:
				gameObject.SetActive(false);
				break;
			case eyeType.player:
				if (fps!=null)
				{
					active = fps.zooming;
				}
                break;
			case eyeType.mpplayer:
				if (mps != null)
				{
					active = mps.zooming;
				}
				break;
		}

		if (active)
        {
			// This is an exponential ease: at speedF 5 and 60 fps, each frame covers about 8% of
			// the remaining gap.
			current = Mathf.Lerp(current, 1f, Time.deltaTime * speedF);
        }
		else
        {
			current = Mathf.Lerp(current, 0f, Time.deltaTime * speedB);
        }
		Refresh();
    }
	public void Refresh()
    {
		if (disabled)
		{
			return;
		}
		// LerpUnclamped lets curve values outside 0..1 overshoot past startScale or endScale.
		currentScale.x = Mathf.LerpUnclamped(startScale.x, endScale.x, animx.Evaluate(current));
		currentScale.y = Mathf.LerpUnclamped(startScale.y, endScale.y, animy.Evaluate(current));
		currentScale.z = Mathf.LerpUnclamped(startScale.z, endScale.z, animz.Evaluate(current));
		for (int i = 0; i < T.Length; i++)
        {
			T[i].localScale = currentScale;
        }
    }
}
