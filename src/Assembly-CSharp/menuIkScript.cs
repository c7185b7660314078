/*
 * Drives an Animator's IK goals from the mouse. The camera turns the cursor into three world
 * points at different depths. After a click on a Player-tagged collider, held mouse buttons pull
 * the head target, right hand, left foot or body toward those points. FStart snapshots each
 * target's starting pose, and OnAnimatorIK does nothing until that has run. With no qualifying
 * drag, targets ease back toward the snapshots, and every IK pass copies the target transforms
 * into the Animator at full weight and looks at the head target.
 */
using UnityEngine;

public class menuIkScript : MonoBehaviour
{
	public Animator anim;

	public Transform LH;

	public Transform RH;

	public Transform LL;

	public Transform RL;

	public Transform H;

	public Transform B;

	public Transform Body;

	public Camera cam;

	public float mouseForward;

	public float mouseForwardL;

	public float mouseForwardH;

	public float maxLerp;

	public float lerpSpeed;

	public float rotlerpSpeed;

	public float bodystance;

	public Transform LLU;

	public Transform RHU;

	/// <summary>
	/// Rest-pose snapshots of the IK targets, created in FStart; released targets ease back toward
	/// these.
	/// </summary>
	private Transform DefLH;

	private Transform DefRH;

	private Transform DefLL;

	private Transform DefRL;

	private Transform DefH;

	private Transform DefB;

	/// <summary>
	/// Cursor points at the mouseForward, mouseForwardL and mouseForwardH depths, recomputed on
	/// every IK pass before any branch uses them.
	/// </summary>
	private Vector3 mPos;

	private Vector3 mPosL;

	private Vector3 mPosH;

	public playermodeloutfitscript outfit;

	private bool started;

	/// <summary>
	/// Set when a button-down ray hits a Player-tagged collider; it stays true while a button is
	/// held and is cleared only in the idle branch.
	/// </summary>
	public bool clickedOnPlayer;

	public void FStart()
	{
		// Each snapshot is a new GameObject under the same parent as its target, so it keeps the
		// rest pose relative to that parent; only world position and rotation are copied.
		DefLH = new GameObject().transform;
		DefRH = new GameObject().transform;
		DefLL = new GameObject().transform;
		DefRL = new GameObject().transform;
		DefH = new GameObject().transform;
		DefB = new GameObject().transform;
		DefLH.parent = LH.parent;
		DefRH.parent = RH.parent;
		DefLL.parent = LL.parent;
		DefRL.parent = RL.parent;
		DefH.parent = H.parent;
		DefB.parent = B.parent;
		DefLH.position = LH.position;
		DefRH.position = RH.position;
		DefLL.position = LL.position;
		DefRL.position = RL.position;
		DefH.position = H.position;
		DefB.position = B.position;
		DefLH.rotation = LH.rotation;
		DefRH.rotation = RH.rotation;
		DefLL.rotation = LL.rotation;
		DefRL.rotation = RL.rotation;
		DefH.rotation = H.rotation;
		DefB.rotation = B.rotation;
		started = true;
	}

	private void OnAnimatorIK(int layerIndex)
	{
		// Before FStart the snapshot transforms are null, so the whole pass is skipped.
		if (!started)
		{
			return;
		}
		// The z added to the mouse position is the distance in front of the camera, so
		// mouseForward 2 puts mPos two units ahead under the cursor.
		mPos = cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * mouseForward);
		mPosL = cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * mouseForwardL);
		mPosH = cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * mouseForwardH);
		// The ray is tested only on the frame a button goes down; a press that hits anything else
		// leaves clickedOnPlayer unchanged.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			RaycastHit hitInfo;
			if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hitInfo) && hitInfo.collider.CompareTag("Player"))
			{
				clickedOnPlayer = true;
			}
		}
		if (Input.GetMouseButton(0) && Input.GetMouseButton(1) && clickedOnPlayer)
		{
			// With both buttons held, the body target moves in the plane perpendicular to
			// DefB.forward toward a point 2.5 × bodystance below the cursor, clamped to bodystance
			// from rest; bodystance 0.2 keeps it within 0.2 units of DefB.
			B.position = Vector3.Lerp(B.position, DefB.position + Vector3.ClampMagnitude(Vector3.ProjectOnPlane(mPos + Vector3.down * bodystance * 2.5f - DefB.position, DefB.forward), bodystance), Time.deltaTime * lerpSpeed);
		}
		else if (Input.GetMouseButton(0) && clickedOnPlayer)
		{
			H.position = Vector3.MoveTowards(H.position, mPos, Time.deltaTime * lerpSpeed * 2f);
			// Lerping toward a step clamped to maxLerp caps how far the hand moves per frame; it
			// then turns to face mPosH, using the negated RHU.up as its up direction.
			RH.position = Vector3.Lerp(RH.position, RH.position + Vector3.ClampMagnitude(mPosH - RH.position, maxLerp), Time.deltaTime * lerpSpeed);
			RH.rotation = Quaternion.Slerp(RH.rotation, Quaternion.LookRotation(mPosH - RH.position, -RHU.up), Time.deltaTime * rotlerpSpeed);
		}
		else if (Input.GetMouseButton(1) && clickedOnPlayer)
		{
			// Same clamped drag for the left foot, toward the shallower mPosL point, oriented by
			// the negated LLU.up.
			LL.position = Vector3.Lerp(LL.position, LL.position + Vector3.ClampMagnitude(mPosL - LL.position, maxLerp), Time.deltaTime * lerpSpeed);
			LL.rotation = Quaternion.Slerp(LL.rotation, Quaternion.LookRotation(mPosL - LL.position, -LLU.up), Time.deltaTime * rotlerpSpeed);
		}
		else
		{
			// Reached when no button is held, or one is held without a player click; the head
			// keeps following the cursor while hand, foot and body return to rest.
			clickedOnPlayer = false;
			H.position = Vector3.MoveTowards(H.position, mPos, Time.deltaTime * lerpSpeed * 2f);
			LL.position = Vector3.Lerp(LL.position, LL.position + Vector3.ClampMagnitude(DefLL.position - LL.position, maxLerp), Time.deltaTime * lerpSpeed);
			RH.position = Vector3.Lerp(RH.position, RH.position + Vector3.ClampMagnitude(DefRH.position - RH.position, maxLerp), Time.deltaTime * lerpSpeed);
			LL.rotation = Quaternion.Slerp(LL.rotation, DefLL.rotation, Time.deltaTime * rotlerpSpeed);
			RH.rotation = Quaternion.Slerp(RH.rotation, DefRH.rotation, Time.deltaTime * rotlerpSpeed);
			B.position = Vector3.Lerp(B.position, DefB.position, Time.deltaTime * lerpSpeed);
		}
		// The left hand returns to rest in every case, and the right foot target is never moved
		// here.
		LH.position = Vector3.Lerp(LH.position, DefLH.position, Time.deltaTime * lerpSpeed);
		// Body copies B's pose, so B is the proxy that the two-button drag moves.
		Body.position = B.position;
		Body.rotation = B.rotation;
		anim.SetIKPosition(AvatarIKGoal.LeftHand, LH.position);
		anim.SetIKPosition(AvatarIKGoal.RightHand, RH.position);
		anim.SetIKPosition(AvatarIKGoal.LeftFoot, LL.position);
		anim.SetIKPosition(AvatarIKGoal.RightFoot, RL.position);
		anim.SetIKRotation(AvatarIKGoal.LeftHand, LH.rotation);
		anim.SetIKRotation(AvatarIKGoal.RightHand, RH.rotation);
		anim.SetIKRotation(AvatarIKGoal.LeftFoot, LL.rotation);
		anim.SetIKRotation(AvatarIKGoal.RightFoot, RL.rotation);
		// Full weights let the IK goals completely override the animation for all four limbs.
		anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
		anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
		anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1f);
		anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1f);
		anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
		anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
		anim.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1f);
		anim.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1f);
		anim.SetLookAtPosition(H.position);
		anim.SetLookAtWeight(1f);
	}
}
