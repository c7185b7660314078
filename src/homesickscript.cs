/*
 * Keeps a list of home anchor points in global coordinates and moves MoveTo to the one nearest the
 * player. FStart records FirstHome's pose and starts two coroutines. One reads FirstHome's save ID
 * after a short delay; the other checks once a second whether to add a home, then repositions
 * MoveTo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class homesickscript : MonoBehaviour {

	public float dist;
	public  float nextDist;
	public List<posRotd> homeCoords;
	public posRotd startPosRot;
	public Transform FirstHome;
	public tosaveitemscript tosave;
	public uint ID;
	public Vector3d prevPos;
	public bool gotId;
	public Transform MoveTo;

	void Awake(){
		nextDist=dist;
	}
	public void FStart(){
		Debug.Log("homesickscript FStart()");
		startPosRot.pos.x=FirstHome.position.x;
		startPosRot.pos.y=FirstHome.position.y;
		startPosRot.pos.z=FirstHome.position.z;
		startPosRot.rot.x=FirstHome.eulerAngles.x;
		startPosRot.rot.y=FirstHome.eulerAngles.y;
		startPosRot.rot.z=FirstHome.eulerAngles.z;
		prevPos.x=startPosRot.pos.x;
		prevPos.y=startPosRot.pos.y;
		prevPos.z=startPosRot.pos.z;
		posRotd pr=new posRotd();
		pr.pos.x=0.0d;
		pr.pos.y=0.0d;
		pr.pos.z=0.0d;
		pr.rot.y=0.0f;
		// The first entry sits at the global origin with no yaw, so adding startPosRot's offset
		// places MoveTo exactly at FirstHome's pose.
		homeCoords.Insert(0, pr);
		StartCoroutine(IDSet());
		StartCoroutine(CheckClosest());
	}
	IEnumerator IDSet(){
		yield return new WaitForSecondsRealtime(0.1f);
		tosave=FirstHome.GetComponent<tosaveitemscript>();
		ID=tosave.idInSave;
		gotId=true;
	}
	public void GenerateHome(double x,double y,double z,float r){
		// Each new home pushes the threshold out by dist: with dist 1000, the first home appears
		// past 1000 from prevPos and the next past 2000.
		nextDist+=dist;
		posRotd pr=new posRotd();
		pr.pos.x=x;
		pr.pos.y=y;
		pr.pos.z=z;
		pr.rot.y=r;
		homeCoords.Add(pr);
	}
	IEnumerator CheckClosest(){
		while(enabled){
			yield return new WaitForSeconds(1);
			Vector3d p=mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
			// The y value is stored relative to FirstHome's height, because the offset added back
			// at placement includes it.
			if(Vector3d.Distance(p,prevPos)>nextDist)GenerateHome(p.x,p.y-startPosRot.pos.y,p.z,0f);
			DoCheckClosest();
		}
	}
	public void DoCheckClosest(){
		double savedDist=double.MaxValue;
		int closest= -1;
		for(int i=0;i<homeCoords.Count;i++){
			Vector3d d=mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position)-homeCoords[i].pos;
			// Only the horizontal squared distance is compared. The scan stops at the first entry
			// farther than the best so far, so the list is treated as ordered by distance.
			double checkingDist=d.x*d.x+d.z*d.z;
			if(checkingDist<savedDist){
				savedDist=checkingDist;
				closest=i;
			}else if(checkingDist>savedDist) {
				break;
			}
		}

		if(closest!=-1){
			Vector3 firstHomeOffset=new Vector3((float)startPosRot.pos.x,(float)startPosRot.pos.y,(float)startPosRot.pos.z);
			// FirstHome's offset is turned by the chosen home's yaw, and that yaw is also added to
			// the rotation.
			firstHomeOffset=Quaternion.Euler(0, (float)homeCoords[closest].rot.y, 0)*firstHomeOffset;
			Vector3d offsetPos;
			offsetPos.x=homeCoords [closest].pos.x+firstHomeOffset.x;
			offsetPos.y=homeCoords [closest].pos.y+firstHomeOffset.y;
			offsetPos.z=homeCoords [closest].pos.z+firstHomeOffset.z;
			MoveTo.SetPositionAndRotation(mainscript.UnityPosFromGlobal(offsetPos),Quaternion.Euler(startPosRot.rot.x,startPosRot.rot.y+homeCoords[closest].rot.y,startPosRot.rot.z));
		}

	}
}
