/*
 * Flies a rigidbody toward random points that stay near the spot where it spawned, and plays
 * random sounds at random intervals. Start creates two helper objects, one fixed at the spawn
 * point and one as the moving target, then sets both timers. Each frame, Update picks a new target
 * and speed once nextTime has passed, plays a sound once nextSoundTime has passed, and then steers
 * through Upd. OnDestroy removes both helper objects.
 */
using UnityEngine;

public class randomFlyer : MonoBehaviour
{
	Rigidbody rb;
	Transform start;
	Transform target;
	public float minTime, maxTime;
	public float maxRangeFromStart;
	public float minRange, maxRange;
	public float minSpeed, maxSpeed;
	public float velocityLerp;
	public float rotLerp;

	[Header("Sound")]
	public float soundMinVolume;
	public float soundMaxVolume;
	public float soundMinTime, soundMaxTime;
	public float soundMinPitch, soundMaxPitch;
	public AudioClip[] soundClips;
	float nextSoundTime;

	float nextTime;
	float currentSpeed;

	Vector3 dir;

	void Start()
	{
		rb=GetComponent<Rigidbody>();
		start=new GameObject().transform;
		start.name="randomFlyerStartObj";
		start.position=transform.position;
		start.gameObject.AddComponent<visszarako>();

		target=new GameObject().transform;
		target.name="randomFlyerTargetObj";
		target.position=transform.position;
		target.gameObject.AddComponent<visszarako>();

		Next();
		NextSound();
	}
	void Update()
	{
		if(Time.time>nextTime)Next();
		if(Time.time>nextSoundTime)Sound();
		Upd();
	}

	void Next()
	{
		NewTime();
		NewTarget();
	}
	void NewTime()
	{
		nextTime=Time.time+Random.Range(minTime,maxTime);
	}
	void NewTarget()
	{
		// The new target is the current position moved a random distance in a random direction,
		// and its offset from start is clamped to maxRangeFromStart. For example, with start at
		// the origin, the flyer at (10,0,0), a roll of (5,0,0) and a limit of 12, the target lands
		// at (12,0,0).
		target.position=start.position+Vector3.ClampMagnitude(transform.position+Random.onUnitSphere*Random.Range(minRange,maxRange)-start.position,maxRangeFromStart);
		currentSpeed=Random.Range(minSpeed,maxSpeed);
	}

	void Upd()
	{
		dir=(target.position-transform.position);

		// Clamping makes currentSpeed the top speed, so the flyer slows once it is closer to the
		// target than currentSpeed units.
		dir=Vector3.ClampMagnitude(dir,currentSpeed);

		rb.velocity=Vector3.Lerp(rb.velocity,dir,Time.deltaTime*velocityLerp);
		// LookRotation needs a non-zero direction, so rotation is kept as it is when the flyer
		// sits exactly on the target.
		if(dir!=Vector3.zero)transform.rotation=Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(dir),Time.deltaTime*rotLerp);
	}
	void OnDestroy()
	{
		if(start!=null)Destroy(start.gameObject);
		if(target!=null)Destroy(target.gameObject);
	}


	void NextSound()
	{
		nextSoundTime=Time.time+Random.Range(soundMinTime,soundMaxTime);
	}
	void Sound()
	{
		NextSound();
		// The timer is reset even when there are no clips. The spawned audio object is parented to
		// the flyer so the sound moves with it.
		if(soundClips!=null&&soundClips.Length>0)mainscript.PlayClipAtPoint(
					soundClips[Random.Range(0,soundClips.Length)],
					transform.position,
					Random.Range(soundMinVolume,soundMaxVolume),
					Random.Range(soundMinPitch,soundMaxPitch),
					mainscript.AudioPriorities[3]).transform.parent=transform;
	}
}
