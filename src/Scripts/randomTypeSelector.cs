/*
 * Picks one variant from tipusok by weighted chance and sets the object up to match it. FStart
 * makes the roll only once and stores the index in rtipus. Refresh then turns off every variant's
 * objects, turns on the chosen variant's objects, moves its transforms, fills its part slots and
 * tank, and swaps its materials. It then passes the same index to each child selector. Refresh can
 * also be called directly with an rtipus that was set from outside.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomTypeSelector : MonoBehaviour
{
	public tosaveitemscript tosave;
	public int inTosaveId;
	[System.Serializable]
	public class tipus
	{
		public float chance;
		public GameObject[] objects;//activate
		public Transform[] Move;
		public Transform[] Target;
		public partslotscript[] partslots;
		public partscript[] parts;
		public tankscript tank;
		public mainscript.fluidcontainer fluid;
		public Renderer[] R;
		public Material M;
	}
	public tipus[] tipusok;
	public bool started;
	public bool forceStart;
	public int rtipus;
	public randomTypeSelector[] childs;

	public bool debugprint;
	void Start()
	{
		if(forceStart&&syncScript.IsHostOrSingle())FStart();
	}

	public void FStart()
	{
		if(started||!enabled)return;
		if(debugprint)Debug.Log(gameObject.name+" RandomTypeSelector.FStart()",gameObject);
		started=true;
		float chancesum=0;
		// The chances are turned in place into running totals, and the started guard keeps this
		// from running twice. For example, chances 1 and 3 become 1 and 4; a roll of 2.5 is not
		// below 1 but is below 4, so index 1 is chosen.
		for(int i=0;i<tipusok.Length;i++)
		{
			chancesum+=tipusok[i].chance;
			tipusok[i].chance=chancesum;
		}
		float chancefloat=Random.Range(0f,chancesum);
		int selected=0;
		// If every chance is zero, the roll is 0 and no entry breaks the loop, so selected ends at
		// tipusok.Length. Refresh then logs the error and falls back to index 0.
		for(;selected<tipusok.Length;selected++)
		{
			if(chancefloat<tipusok[selected].chance)break;
		}
		rtipus=selected;
		Refresh();
	}
	public void Refresh()
	{
		started=true;
		if(debugprint)Debug.Log(gameObject.name+" Refresh: "+rtipus,gameObject);
		if(rtipus>=tipusok.Length)
		{
			Debug.Log("Random Tipus Error: "+rtipus +" , max: "+tipusok.Length +" name: "+gameObject.name,gameObject);
			rtipus=0;
		}

		for(int i=0;i<tipusok.Length;i++)
		{
			for(int j=0;j<tipusok[i].objects.Length;j++)
			{
				tipusok[i].objects[j].SetActive(false);
			}
		}

		for(int i=0;i<tipusok[rtipus].objects.Length;i++)
		{
			tipusok[rtipus].objects[i].SetActive(true);
		}
		// Move and Target are paired by index, so Target needs at least as many entries as Move.
		for(int i=0;i<tipusok[rtipus].Move.Length;i++)
		{
			tipusok[rtipus].Move[i].position=tipusok[rtipus].Target[i].position;
			tipusok[rtipus].Move[i].rotation=tipusok[rtipus].Target[i].rotation;
		}

		if(tipusok[rtipus].partslots!=null&&tipusok[rtipus].partslots.Length>0&&tipusok[rtipus].parts!=null&&tipusok[rtipus].parts.Length>0)
		{
			// Part slots and parts are paired by index, and each assigned part is activated.
			for(int i=0;i<tipusok[rtipus].partslots.Length;i++)
			{
				tipusok[rtipus].partslots[i].part=tipusok[rtipus].parts[i];
				tipusok[rtipus].parts[i].gameObject.SetActive(true);
			}
		}

		if(tipusok[rtipus].tank!=null)
		{
			// The tank gets a new list made of copies of the template fluids, so later changes to
			// the tank do not touch the template.
			tipusok[rtipus].tank.F.fluids=new List<mainscript.fluid>();
			for(int i=0;i<tipusok[rtipus].fluid.fluids.Count;i++)
			{
				tipusok[rtipus].tank.F.fluids.Add(new mainscript.fluid());
				tipusok[rtipus].tank.F.fluids[i].type=tipusok[rtipus].fluid.fluids[i].type;
				tipusok[rtipus].tank.F.fluids[i].amount=tipusok[rtipus].fluid.fluids[i].amount;
			}
			tipusok[rtipus].tank.Upd(false);
		}

		if(tipusok[rtipus].R!=null&&tipusok[rtipus].R.Length>0)
		{
			for(int i=0;i<tipusok[rtipus].R.Length;i++)
			{
				tipusok[rtipus].R[i].sharedMaterial=tipusok[rtipus].M;
			}
		}

		// Children take the same index and have forceStart cleared, so their own Start does not
		// roll again.
		for(int i=0;i<childs.Length;i++)
		{
			childs[i].forceStart=false;
			childs[i].rtipus=rtipus;
			childs[i].Refresh();
		}
	}
	public void SendMulti()
	{
		if(tosave!=null)syncScript.s.SendRndType(tosave.idInSave,inTosaveId,rtipus);
	}
}
