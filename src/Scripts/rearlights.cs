/*
 * Drives a vehicle's brake, reverse and third lamp-group materials and light objects from a car's
 * state. Each frame, Update works out which car to follow: the direct car first; if that is not
 * set, the car on the trailer's rear hitch; otherwise the car of the save item that holds the
 * part's slot. Because this is an else-if chain, a set but unhitched utanfuto turns everything off
 * without checking part. After that, Upd or UpdOff runs, and then a mod event fires.
 */
using UnityEngine;

public class rearlights : MonoBehaviour
{
	public Material HLampOn;
	public Material HLampOff;
	public Material FLampOn;
	public Material FLampOff;
	public Material RLampOn;
	public Material RLampOff;

	public Renderer[] FLamp;
	public Renderer[] RLamp;
	public Renderer[] HLamp;
	public GameObject[] RLight;
	public GameObject[] FLight;
	public bool RDontOverwrite;
	public bool HDontOverwrite;
	public bool FDontOverwrite;

	public carscript car;
	public utanfutoscript utanfuto;
	public partscript part;
	public carscript currentCar;

	void Update()
	{
		currentCar=null;
		if(car!=null)
		{
			currentCar=car;
		}
		else if(utanfuto!=null)
		{
			if(utanfuto.rear!=null&&utanfuto.rear.currentCar!=null)
			{
				currentCar=utanfuto.rear.currentCar;
			}
		}
		else if(part!=null&&part.slot!=null&&part.slot.tosaveitem!=null&&part.slot.tosaveitem.car!=null)
		{
			currentCar=part.slot.tosaveitem.car;
		}

		if(currentCar==null)UpdOff();
		else Upd(currentCar);

		mainscript.CallModEvent(this, "RearlightsPostUpdate");
	}
	public void UpdOff()
	{
		foreach(GameObject g in RLight)
		{
			g.SetActive(false);
		}
		foreach(Renderer r in RLamp)
		{
			r.material=RLampOff;
		}

		foreach(GameObject g in FLight)
		{
			g.SetActive(false);
		}
		foreach(Renderer r in FLamp)
		{
			r.material=FLampOff;
		}

		foreach(Renderer r in HLamp)
		{
			r.material=HLampOff;
		}
	}
	public void Upd(carscript c)
	{
		if(c.localIgnition)
		{
			// The H group is lit while the light usable's turn state is 1 or 2.
			if(c.lightUsable.currentTurnState==1||c.lightUsable.currentTurnState==2)
			{
				foreach(Renderer r in HLamp)
				{
					r.material=HLampOn;
				}
			}
			else if(!HDontOverwrite)
			{
				foreach(Renderer r in HLamp)
				{
					r.material=HLampOff;
				}
			}

			// Any brake input above 0.01 lights the F group. The DontOverwrite flags skip only
			// writing the off material; the light objects are still turned off.
			if(c.brake>0.01f)
			{
				foreach(GameObject g in FLight)
				{
					g.SetActive(true);
				}
				foreach(Renderer r in FLamp)
				{
					r.material=FLampOn;
				}
			}
			else
			{
				foreach(GameObject g in FLight)
				{
					g.SetActive(false);
				}
				if(!FDontOverwrite)
				foreach(Renderer r in FLamp)
				{
					r.material=FLampOff;
				}
			}

			// gear is shifted by one to index gears, so gear -1 reads element 0. A negative ratio
			// lights the R group.
			if(c.gears[c.gear+1].ratio<0)
			{
				foreach(GameObject g in RLight)
				{
					g.SetActive(true);
				}
				foreach(Renderer r in RLamp)
				{
					r.material=RLampOn;
				}
			}
			else
			{
				foreach(GameObject g in RLight)
				{
					g.SetActive(false);
				}
				if(!RDontOverwrite)
				foreach(Renderer r in RLamp)
				{
					r.material=RLampOff;
				}
			}
		}
		else
		{
			// With the ignition off, every group is forced off and the DontOverwrite flags are
			// ignored.
			foreach(GameObject g in RLight)
			{
				g.SetActive(false);
			}
			foreach(Renderer r in RLamp)
			{
				r.material=RLampOff;
			}
			foreach(GameObject g in FLight)
			{
				g.SetActive(false);
			}
			foreach(Renderer r in FLamp)
			{
				r.material=FLampOff;
			}
			foreach(Renderer r in HLamp)
			{
				r.material=HLampOff;
			}
		}
	}
}
