/*
 * Bends a chain of transforms so its last bone reaches a target, optionally aiming at a pole
 * first. The first solve collects the chain, stores each bone's rest length, direction and
 * rotation, and reparents the bones under this object. After that, every LateUpdate moves the bone
 * positions in alternating end-first and root-first passes and rebuilds each rotation from its
 * rest direction.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class IKscript : MonoBehaviour {


	public Transform target;
	public bool usePole;
	public Transform pole;
	public Transform endBone;
	public int chainLength;
	public bool forceEnd;
	public bool stretch;
	public Vector3 offsets;

	private float sumLength;
	private float sumLengthSqr;
	private Quaternion endBoneOffset;
	private Transform[] bones;
	private float[] lengths;
	private Vector3[] startDirs;
	private Quaternion[] startRots;
    public bool started;

	public void FStart(){
        if(started)
        {
            return;
        }
        started = true;
		// bones[0] is the topmost ancestor and bones[chainLength] is endBone, so endBone needs at
		// least chainLength ancestors.
		bones=new Transform[chainLength+1];
		bones[chainLength]=endBone;
		for (int i =  chainLength-1; i >= 0; i --)
		{
			bones[i] = bones[i + 1].parent;
		}
		sumLength=0;
		lengths=new float[chainLength];
		for(int i=0;i<chainLength;i++){
			lengths[i] = (bones[i].position - bones[i + 1].position).magnitude;
			sumLength+=lengths[i];
		}
		// This is the end bone's rotation relative to the target at the first solve; each frame
		// reapplies it so the bone keeps that relative orientation.
		endBoneOffset=Quaternion.Inverse(target.rotation)*endBone.rotation;

		startDirs =new Vector3[chainLength];
		for (int i =  chainLength-1; i >= 0; i --)
		{
			startDirs[i] = transform.InverseTransformVector(bones[i + 1].position - bones[i].position);
		}
		for(int i=0;i<bones.Length;i++){
			// With every bone directly under this object, moving one bone no longer drags its
			// descendants, which the position passes depend on.
			bones[i].parent=transform;
		}
		startRots = new Quaternion[chainLength];
		for (int i =  chainLength-1; i >= 0; i --)
		{
			startRots[i] = bones[i].localRotation;
		}
		sumLengthSqr=sumLength*sumLength;
	}

	void LateUpdate(){
        LUpd();
	}
	public void LUpd()
    {
        if (target != null && endBone != null)
        {
            if (usePole && pole != null)
            {
                DoStuff(pole);
            }
            DoStuff(target);
        }
    }
	public void DoStuff(Transform _target){
		FStart();

		endBone.position=_target.position;
		// The root bones[0] is never moved. Each pass only slides a bone along the line to its
		// neighbour to restore the stored length, and the third pass leaves bone 1 where the
		// forward pass put it.
		for (int i =  chainLength-1; i > 0; i --)
		{
			bones[i].position=bones[i+1].position + (bones[i].position - bones[i + 1].position).normalized * lengths[i];
		}
		for (int i = 1; i < bones.Length; i ++)
		{
			bones[i].position=bones[i-1].position + (bones[i].position - bones[i-1].position).normalized * lengths[i-1];
		}
		endBone.position=_target.position;
		for (int i =  chainLength-1; i > 1; i --)
		{
			bones[i].position=bones[i+1].position + (bones[i].position - bones[i + 1].position).normalized * lengths[i];
		}
		if (stretch) {
			// Example: lengths 1 and 2 give sumLength 3. If the target is more than 3 from this
			// object, bone 1 moves a third and bone 2 two thirds of the way toward it.
			if ((target.position - transform.position).sqrMagnitude > sumLengthSqr)
			{
				for (int i = 1; i < bones.Length; i++)
				{
					bones[i].position=Vector3.Lerp(bones[i].position, target.position, Mathf.InverseLerp(0, sumLength, lengths[i-1]));
				}
			}
		}
		if (forceEnd) {
			endBone.position=_target.position;
		}
		endBone.rotation=_target.rotation * endBoneOffset;
		for(int i=chainLength-1;i>=0;i--){
			bones[i].localRotation=Quaternion.FromToRotation(startDirs[i],bones[i+1].localPosition-bones[i].localPosition) * startRots[i] * Quaternion.Euler(offsets);
		}
	}
}
